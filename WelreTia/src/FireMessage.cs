using System;
using System.Xml.Serialization;

namespace WelreTia
{
    /// <summary>
    /// One message of a script or of the message list: id and data as text, with the sending
    /// options.
    /// </summary>
    public class FireMessage
    {
        /// <summary>
        /// Hex, e.g. "0x7E0".
        /// </summary>
        public string ArbId { get; set; } = "";

        [XmlIgnore]
        public int IntArbId
        {
            get { return string.IsNullOrEmpty(ArbId) ? 0 : Convert.ToInt32(ArbId, 16); }
        }

        /// <summary>
        /// The data bytes as hex text, e.g. "02 10 03".
        /// </summary>
        public string MeData { get; set; } = "";

        /// <summary>
        /// The data the Tx methods send: the same text as MeData.
        /// </summary>
        [XmlIgnore]
        public string DataBytes
        {
            get { return MeData; }
            set { MeData = value; }
        }

        public string Name { get; set; } = "";
        public string Note { get; set; } = "";
        public string IsNowFlowControl { get; set; } = "";
        public string SpecialDelayTime { get; set; } = "";
        public int Cycle { get; set; }
        public int Stmin { get; set; }
        public uint Dlc { get; set; }
        public byte NAD { get; set; }
        public bool IsFlowControl { get; set; }
        public bool IsMultiframe { get; set; }
        public bool IsFillMultiframe { get; set; }
        public bool IsAutoArc { get; set; }
        public bool IsAutoCrc { get; set; }
    }
}
