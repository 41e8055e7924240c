/*
 * Holds one message of an LDF file in the current format: identifier, name, size, transmitter,
 * direction, cycle settings, padding and an ordered list of DbcSignal. ConvertFromOldLdfMessage
 * fills an instance from an OldLdfMessage, whose signals sit in a dictionary. It copies every
 * scalar field and flattens the dictionary's values into the list. MessageString is derived from
 * name and identifier and is not serialized.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace WpfClassLibrary.DataModel
{
    public class NewLdfMessage
    {
        private int _messageId;
        /// <summary>
        /// Starts empty rather than null, so MessageString works before a name is set; a new
        /// message shows as "(0x0)".
        /// </summary>
        private string _messageName = "";
        private int _messageSize;
        private string _transmitter;
        private bool _isTxMessage;
        private int _cycleTime;
        private bool _cycleFlag;
        private string _paddingValue;
        private ObservableCollection<DbcSignal> _signalGroup;

        public NewLdfMessage()
        {
            SignalGroup = new ObservableCollection<DbcSignal>();
            // New messages default to the padding string "00". A conversion overwrites it with the
            // old message's value, even when that value is null.
            PaddingValue = "00";
        }

        /// <summary>
        /// Replaces SignalGroup with a new collection instead of clearing it, so a handler attached
        /// to the previous collection sees none of the copied signals. Dictionary keys are dropped
        /// and only the values are kept, in the order the dictionary enumerates them. A null oldmsg
        /// or a null oldmsg.SignalGroup throws NullReferenceException.
        /// </summary>
        public void ConvertFromOldLdfMessage(OldLdfMessage oldmsg)
        {
            MessageId = oldmsg.MessageId;
            MessageName = oldmsg.MessageName;
            MessageSize = oldmsg.MessageSize;
            Transmitter = oldmsg.Transmitter;
            IsTxMessage = oldmsg.IsTxMessage;
            CycleTime = oldmsg.CycleTime;
            CycleFlag = oldmsg.CycleFlag;
            PaddingValue = oldmsg.PaddingValue;
            SignalGroup = new ObservableCollection<DbcSignal>();

            foreach (var sig in oldmsg.SignalGroup.Values)
            {
                SignalGroup.Add(sig);
            }
        }

        [XmlElement("MessageId")]
        public int MessageId
        {
            get
            {
                return _messageId;
            }
            set
            {
                _messageId = value;
            }
        }

        [XmlElement("MessageName")]
        public string MessageName
        {
            get
            {
                return _messageName;
            }
            set
            {
                _messageName = value;
            }
        }

  

        [XmlIgnore]
        public string MessageString
        {
            get
            {
                // Gives the name followed by the identifier in unpadded uppercase hex: name "Req"
                // with MessageId 60 gives "Req(0x3C)".
                return $"{MessageName}(0x{MessageId:X})";
            }
        }

        [XmlElement("MessageSize")]
        public int MessageSize
        {
            get { return _messageSize; }
            set { _messageSize = value; }
        }

        [XmlElement("Transmitter")]
        public string Transmitter
        {
            get { return _transmitter; }
            set { _transmitter = value; }
        }

        [XmlElement("IsTxMessage")]
        public bool IsTxMessage
        {
            get
            {
                return _isTxMessage;
            }
            set
            {
                _isTxMessage = value;
            }
        }

        [XmlElement("CycleTime")]
        public int CycleTime
        {
            get
            {
                return _cycleTime;
            }
            set
            {
                _cycleTime = value;
            }
        }

        [XmlElement("CycleFlag")]
        public bool CycleFlag
        {
            get
            {
                return _cycleFlag;
            }
            set
            {
                _cycleFlag = value;
            }
        }

        [XmlElement("PaddingValue")]
        public string PaddingValue
        {
            get { return _paddingValue; }
            set { _paddingValue = value; }
        }

        public ObservableCollection<DbcSignal> SignalGroup
        {
            get { return _signalGroup; }
            set { _signalGroup = value; }
        }

    }
}
