/*
 * Holds one message of an LDF file in the older format. It has the same fields as NewLdfMessage,
 * except that signals are kept in a SerializableDictionary keyed by string.
 * NewLdfMessage.ConvertFromOldLdfMessage reads every property here and copies the dictionary's
 * values, not its keys, into its own list. Unlike the newer class, it has no derived display
 * string.
 */
using System.Xml.Serialization;
using ConfigMode.Common;

namespace WpfClassLibrary.DataModel
{
    public class OldLdfMessage
    {
        private int _messageId;
        /// <summary>
        /// Has no initializer, so the name is null until set. A conversion copies that null over
        /// the newer class's empty-string default.
        /// </summary>
        private string _messageName;
        private int _messageSize;
        private string _transmitter;
        private bool _isTxMessage;
        private int _cycleTime;
        private bool _cycleFlag;
        private string _paddingValue;
        private SerializableDictionary<string, DbcSignal> _signalGroup;

        public OldLdfMessage()
        {
            // Creates the signal dictionary so a conversion can enumerate its values even on a new
            // instance. The padding default "00" is the same as NewLdfMessage's.
            SignalGroup = new SerializableDictionary<string, DbcSignal>();
            PaddingValue = "00";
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

        /// <summary>
        /// Has no XML attribute, so its element takes the property name. Setting it to null makes
        /// ConvertFromOldLdfMessage throw.
        /// </summary>
        public SerializableDictionary<string, DbcSignal> SignalGroup
        {
            get { return _signalGroup; }
            set { _signalGroup = value; }
        }
    }
}
