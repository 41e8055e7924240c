/*
 * Holds a shared folder's address, path, account and password for XmlSerializer, which writes each
 * value as an attribute of a SharedFoldersConfig root element.
 */
using System.Xml.Serialization;
namespace WelreTia.Setting
{
    [XmlRoot("SharedFoldersConfig")]
    public class SharedFoldersConfig
    {
        /// <summary>
        /// Each backing field stays null until it is set, and XmlSerializer leaves out attributes
        /// whose value is null.
        /// </summary>
        string _Ipaddress;
        [XmlAttribute("Ipaddress")]
        public string Ipaddress
        {
            get { return _Ipaddress; }
            set { _Ipaddress = value; }
        }

        string _Path;
        [XmlAttribute("Path")]
        public string Path
        {
            get { return _Path; }
            set { _Path = value; }
        }

        string _Account;
        [XmlAttribute("Account")]
        public string Account
        {
            get { return _Account; }
            set { _Account = value; }
        }

        string _Password;
        [XmlAttribute("Password")]
        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }
    }
}
