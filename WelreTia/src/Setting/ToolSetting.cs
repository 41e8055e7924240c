/*
 * Carries the tool settings: host plant, project and product names, a DPS mode flag, an unlock
 * level, a machine name, and whether blank scan codes are filled and with what byte. Each property
 * maps to a child element of a ToolSetting root, so XmlSerializer can load or save the whole
 * object in one call. The class only stores values and does not validate them.
 */
using System.Xml.Serialization;

namespace WelreTia.Setting
{
    [XmlRoot("ToolSetting")]
    public class ToolSetting
    {
        private string hostPlantName;

        [XmlElement("HostPlantName")]
        public string HostPlantName
        {
            get { return hostPlantName; }
            set { hostPlantName = value; }
        }

        private string projectName;

        [XmlElement("ProjectName")]
        public string ProjectName
        {
            get { return projectName; }
            set { projectName = value; }
        }
        private string productName;

        [XmlElement("ProductName")]
        public string ProductName
        {
            get { return productName; }
            set { productName = value; }
        }
        /// <summary>
        /// Bool settings serialize as true or false text, and a missing element leaves the default
        /// false.
        /// </summary>
        private bool dpsKey;

        /// <summary>
        /// DPS 模式
        /// </summary>
        [XmlElement("DPSKey")]
        public bool DPSKey
        {
            get { return dpsKey; }
            set { dpsKey = value; }
        }
        /// <summary>
        /// Kept as free text, and nothing here parses or range-checks it.
        /// </summary>
        private string unlockKey;

        /// <summary>
        /// 解鎖等級
        /// </summary>
        [XmlElement("UnlockKey")]
        public string UnlockKey
        {
            get { return unlockKey; }
            set { unlockKey = value; }
        }
        private string keyOperaMachine;

        /// <summary>
        /// 機種名稱
        /// </summary>
        [XmlElement("KeyOperaMachine")]
        public string KeyOperaMachine
        {
            get { return keyOperaMachine; }
            set { keyOperaMachine = value; }
        }
        bool isFillMsg;

        /// <summary>
        /// 空白掃描碼補滿
        /// </summary>
        [XmlElement("IsFillMsg")]
        public bool IsFillMsg
        {
            get { return isFillMsg; }
            set { isFillMsg = value; }
        }
        /// <summary>
        /// Held as a string, and this class neither converts it to a byte nor links it to
        /// IsFillMsg.
        /// </summary>
        string fillByte;

        /// <summary>
        /// 補滿byte
        /// </summary>
        [XmlElement("FillByte")]
        public string FillByte
        {
            get { return fillByte; }
            set { fillByte = value; }
        }
    }
}
