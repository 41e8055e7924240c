/*
 * Root object for the general settings XML, holding only the shared-folders configuration under
 * SharedFolders_config.
 */
using System.Xml.Serialization;

namespace WelreTia.Setting
{
    [XmlRoot("GeneralSetting")]
    public class GeneralSetting
    {

        private SharedFoldersConfig _SF_config;
        [XmlElement("SharedFolders_config")]
        public SharedFoldersConfig SF_config
        {
            get { return _SF_config; }
            set { _SF_config = value; }
        }
    }
}
