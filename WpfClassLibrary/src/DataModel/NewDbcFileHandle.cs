/*
 * Describes a DBC file as an XML-serializable object: a file name plus observable lists of
 * NewDbcMessage for transmitted and received messages. Its root and element names match
 * OldDbcFileHandle's, so both classes map the same XML layout and differ only in message and list
 * type. The static NodeNameItems and PaddingValue are shared by every instance and are not written
 * by XmlSerializer, which skips static members.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace WpfClassLibrary.DataModel
{
    [XmlRoot("DbcFile")]
    public class NewDbcFileHandle
    {
        private string _dbcFileName;
        private ObservableCollection<NewDbcMessage> _transmitterMessageGroup;
        private ObservableCollection<NewDbcMessage> _receiverMessageGroup;
        [XmlIgnore]
        private Dictionary<string, string> _dicSignalLongSymbol = new Dictionary<string, string>();
        /// <summary>
        /// No initializer and the constructor does not set it, so it stays null until some caller
        /// assigns it.
        /// </summary>
        public static HashSet<string> NodeNameItems;
        public static string PaddingValue;
        public NewDbcFileHandle()
        {
            TxMessageItems = new ObservableCollection<NewDbcMessage>();
            RxMessageItems = new ObservableCollection<NewDbcMessage>();
        }

        /// <summary>
        /// Reverses the bit position inside its byte while keeping the byte. Origin 10 is byte 1,
        /// bit 2, giving 16 - 2 - 1 = 13, and Origin 0 gives 7. Only non-negative input stays
        /// within the same byte.
        /// </summary>
        private int _GetStartBit(int Origin)
        {
            int num = Origin / 8;
            int num2 = Origin % 8;
            return 8 * (num + 1) - num2 - 1;
        }

        [XmlElement("DbcName")]
        public string DbcFileName
        {
            get
            {
                return this._dbcFileName;
            }
            set
            {
                this._dbcFileName = value;
            }
        }

        [XmlArray("TxMessageItems"), XmlArrayItem("DbcMessage")]
        public ObservableCollection<NewDbcMessage> TxMessageItems
        {
            get
            {
                return this._transmitterMessageGroup;
            }
            set
            {
                this._transmitterMessageGroup = value;
            }
        }

        [XmlArray("RxMessageItems"), XmlArrayItem("DbcMessage")]
        public ObservableCollection<NewDbcMessage> RxMessageItems
        {
            get
            {
                return this._receiverMessageGroup;
            }
            set
            {
                this._receiverMessageGroup = value;
            }
        }

    }
}
