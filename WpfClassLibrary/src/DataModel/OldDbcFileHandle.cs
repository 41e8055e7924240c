/*
 * Describes a DBC file in the older XML form: a file name plus plain List collections of
 * OldDbcMessage for transmitted and received messages. It uses the same root and element names as
 * NewDbcFileHandle, so the XML layout is identical and only the message and list types differ.
 * Plain lists raise no change notifications, unlike the observable collections of the newer class.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace WpfClassLibrary.DataModel
{
    [XmlRoot("DbcFile")]
    public class OldDbcFileHandle
    {
        private string _dbcFileName;
        private List<OldDbcMessage> _transmitterMessageItems;
        private List<OldDbcMessage> _receiverMessageItems;
        [XmlIgnore]
        private Dictionary<string, string> _dicSignalLongSymbol = new Dictionary<string, string>();

        public static HashSet<string> NodeNameItems;
        public static string PaddingValue;

        public OldDbcFileHandle()
        {
            TxMessageItems = new List<OldDbcMessage>();
            RxMessageItems = new List<OldDbcMessage>();
        }

        #region Private Methods
        /// <summary>
        /// Keeps the byte and reverses the bit within it: Origin 3 is byte 0, bit 3, so 8 - 3 - 1 =
        /// 4, and Origin 15 gives 8.
        /// </summary>
        private int _GetStartBit(int Origin)
        {
            int byteIndex = Origin / 8;
            int bitIndex = Origin % 8;
            return 8 * (byteIndex + 1) - bitIndex - 1;
        }

        #endregion

        #region 属性
        [XmlElement("DbcName")]
        public string DbcFileName
        {
            get { return _dbcFileName; }
            set { _dbcFileName = value; }
        }

        [XmlArray("TxMessageItems"), XmlArrayItem("DbcMessage")]
        public List<OldDbcMessage> TxMessageItems
        {
            get { return _transmitterMessageItems; }
            set { _transmitterMessageItems = value; }
        }

        [XmlArray("RxMessageItems"), XmlArrayItem("DbcMessage")]
        public List<OldDbcMessage> RxMessageItems
        {
            get { return _receiverMessageItems; }
            set { _receiverMessageItems = value; }
        }

        #endregion

    }
}
