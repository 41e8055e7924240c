/*
 * Defines the XML-serializable data model for DBC and LDF content: signals with value tables and
 * red/green LED entries, messages that group signals, file-level containers of transmitted and
 * received messages, and LDF schedule tables. Each "Old" message type holds its signals in a
 * string-keyed SerializableDictionary, while each "New" type holds them in a List or
 * ObservableCollection. The ConvertFrom methods copy an old message's fields and signal values
 * into a new one. DbcSignal.LoadLdfSignal fills a signal from one comma-separated LDF signal line.
 * The names in the Xml attributes fix the stored layout, so renaming one changes which saved files
 * load.
 */
using ConfigMode.Common;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Collections.ObjectModel;

namespace WpfClassLibrary.DataModel
{
    /// <summary>
    /// One named LED entry stored as Name, RedValue and GreenValue elements; no range is enforced
    /// on either integer.
    /// </summary>
    public class LedInfo
    {
        [XmlElement("Name")]
        public string LedName { get; set; }

        [XmlElement("RedValue")]
        public int LedRedValue { get; set; }
        
        [XmlElement("GreenValue")]
        public int LedGreenValue { get; set; }


    }

    #region --- Save for previous DBC related structure ---
    /// <summary>
    /// One value-table entry that pairs a raw unsigned value with its text description.
    /// </summary>
    public class DbcSignalValueItem
    {
        public DbcSignalValueItem()
        {
            Description = "default description";
            Value = 0;
        }

        public DbcSignalValueItem(string Des, uint V)
        {
            Description = Des;
            Value = V;
        }

        /// <summary>
        /// Delegates with a cast to uint, so in the default unchecked context a negative argument
        /// wraps; for example, -1 is stored as 4294967295.
        /// </summary>
        public DbcSignalValueItem(string Des, int V) : this(Des, (uint)V)
        {
        }

        [XmlElement("Description")]
        public string Description { get; set; }

        [XmlElement("Value")]
        public uint Value { get; set; }
    }

    [XmlRoot("DbcSignal")]
    public class DbcSignal
    {
        /// <summary>
        /// XmlSerializer builds instances through this constructor. The lists therefore start empty
        /// rather than null, and the XmlIgnore properties ValueTableName and ReceiveNodes keep
        /// these defaults after a load.
        /// </summary>
        public DbcSignal()
        {

            ValueItems = new List<DbcSignalValueItem>();
            LedItems = new List<LedInfo>();

            SignalName = "default";
            Unit = "";
            ValueTableName = "";
            ReceiveNodes = new List<string>();
        }

        /// <summary>
        /// Keeps the byte but mirrors the bit position inside it, so bit b of byte n becomes
        /// 8n+7-b. For example, 0 gives 7, 10 (byte 1, bit 2) gives 13, and 15 gives 8.
        /// </summary>
        private int _GetStartBit(int Origin)
        {
            int Index = Origin / 8;
            int Remainder = Origin % 8;
            return (Index + 1) * 8 - Remainder - 1;
        }

        /// <summary>
        /// Loads one LDF signal from "offset, name, size, init, publisher, subscribers…"; true
        /// when the publisher is the given transmitter. LIN is LSB first (ByteOrderFlag false).
        /// </summary>
        public bool LoadLdfSignal(string transmitter, string info)
        {
            // Fields are positional and trimmed: 0 offset, 1 name, 2 size, 3 initial value (never
            // read), 4 publisher, 5 onward subscribers. Fewer than five fields throws
            // IndexOutOfRangeException, and a non-integer offset or size throws FormatException.
            string[] items = info.Split(',');
            SignalName = items[1].Trim();
            SignalSize = int.Parse(items[2].Trim());
            // For example, an LDF offset of 10 is stored as StartBit 13.
            StartBit = _GetStartBit(int.Parse(items[0].Trim()));
            ByteOrderFlag = false;
            // A fresh list replaces the previous subscribers, so repeated calls do not pile up
            // nodes. Factor, Offset, the limits, Unit and the value and LED items are left
            // untouched.
            ReceiveNodes = new List<string>();
            for (int i = 5; i < items.Length; i++)
            {
                ReceiveNodes.Add(items[i].Trim());
            }
            // Exact, case-sensitive comparison with the trimmed publisher field.
            return items[4].Trim() == transmitter;
        }

        [XmlElement("SignalName")]
        public string SignalName { get; set; }

        [XmlElement("StartBit")]
        public int StartBit { get; set; }

        [XmlElement("SignalSize")]
        public int SignalSize { get; set; }

        [XmlElement("ByteOrderFlag")]
        public bool ByteOrderFlag { get; set; }

        [XmlElement("ValueTypeFlag")]
        public bool ValueTypeFlag { get; set; }

        [XmlElement("Factor")]
        public decimal Factor { get; set; }

        [XmlElement("Offset")]
        public decimal Offset { get; set; }

        [XmlElement("Minimum")]
        public decimal Minimum { get; set; }

        [XmlElement("Maximum")]
        public decimal Maximum { get; set; }

        [XmlElement("Unit")]
        public string Unit { get; set; }

        [XmlArray("LedItems")] //自定义的头全部为 复数形式 类似lEDITEMS 小写的s结尾
        [XmlArrayItem("Led")] //每一个元素均为 单数 类似LED
        public List<LedInfo> LedItems { get; set; }

        [XmlIgnore]
        public string ValueTableName { get; set; }

        [XmlIgnore]
        public List<string> ReceiveNodes { get; set; }

        /// <summary>
        /// Because IsNullable is false, a null list is omitted from the output instead of being
        /// written as a nil element. Items use the default element name DbcSignalValueItem.
        /// </summary>
        [XmlArray("Items", IsNullable = false)]
        public List<DbcSignalValueItem> ValueItems { get; set; }
    }
    #endregion

    #region --- Save for new DBC related structure ---
    /// <summary>
    /// Uses the same element name as OldDbcMessage for every scalar field, so the two layouts
    /// differ only in how SignalGroup is stored.
    /// </summary>
    [XmlRoot("DbcMessage")]
    public class NewDbcMessage
    {
        private int _messageId;
        private bool _isCANFD = false;
        private string _messageName = "";
        /// <summary>
        /// FDswitch starts true and IsCANFD starts false. XmlSerializer overwrites a value only
        /// when its element is present, so a document without FDswitch loads it as true.
        /// </summary>
        private bool _fdswitch = true;
        public NewDbcMessage()
        {
            SignalGroup = new List<DbcSignal>();
            PaddingValue = "00";
            CycleTime = 0;
            CycleFlag = false;
        }


        /// <summary>
        /// Convert the new message struct from the old dbc messge format
        /// </summary>
        /// <param name="oldmsg"></param>
        public void ConvertFromOldDbcMessage(OldDbcMessage oldmsg)
        {
            this.MessageId = oldmsg.MessageId;
            this.MessageName = oldmsg.MessageName;
            this.MessageSize = oldmsg.MessageSize;
            this.Transmitter = oldmsg.Transmitter;
            this.IsTxMessage = oldmsg.IsTxMessage;
            this.CycleTime = oldmsg.CycleTime;
            this.CycleFlag = oldmsg.CycleFlag;
            this.IsCANFD = oldmsg.IsCANFD;
            this.FDswitch = oldmsg.FDswitch;
            this.PaddingValue = oldmsg.PaddingValue;

            // A new list replaces the existing one, so signals already in this message are
            // discarded rather than merged.
            this.SignalGroup = new List<DbcSignal>();
            // Only the dictionary values are kept and the string keys are dropped. Both messages
            // then reference the same DbcSignal objects, so editing a signal through one message
            // changes it in the other.
            foreach (DbcSignal signal in oldmsg.SignalGroup.Values)
            {
                this.SignalGroup.Add(signal);
            }
        }

        [XmlElement("MessageId")]
        public int MessageId
        {
            get { return _messageId; }
            set { _messageId = value; }
        }

        [XmlElement("MessageName")]
        public string MessageName
        {
            get { return _messageName; }
            set { _messageName = value; }
        }

        [XmlIgnore]
        public string MessageString
        {
            // Shows the id in unpadded uppercase hex; for example, name "Status" with id 291 gives
            // "Status(0x123)". XmlIgnore keeps this derived text out of the file.
            get { return string.Format("{0}(0x{1:X})", MessageName, MessageId); }
        }

        [XmlElement("MessageSize")]
        public int MessageSize { get; set; }

        [XmlElement("Transmitter")]
        public string Transmitter { get; set; }

        [XmlElement("IsTxMessage")]
        public bool IsTxMessage { get; set; }

        [XmlElement("CycleTime")]
        public int CycleTime { get; set; }

        [XmlElement("CycleFlag")]
        public bool CycleFlag { get; set; }

        [XmlElement("IsCANFD")]
        public bool IsCANFD
        {
            get { return _isCANFD; }
            set { _isCANFD = value; }
        }

        [XmlElement("FDswitch")]
        public bool FDswitch
        {
            get { return _fdswitch; }
            set { _fdswitch = value; }
        }

        [XmlElement("PaddingValue")]
        public string PaddingValue { get; set; }

        /// <summary>
        /// Without an attribute, it is written as a SignalGroup element whose items use the default
        /// element name DbcSignal.
        /// </summary>
        public List<DbcSignal> SignalGroup { get; set; }
    }

    /// <summary>
    /// Message layout whose signals sit in a string-keyed dictionary; ConvertFromOldDbcMessage
    /// turns it into a NewDbcMessage.
    /// </summary>
    public class OldDbcMessage
    {
        private bool _isCANFD = false;
        private bool _fdswitch = true;

        public OldDbcMessage()
        {
            SignalGroup = new SerializableDictionary<string, DbcSignal>();
            PaddingValue = "00";
            CycleTime = 0;
            CycleFlag = false;
        }

        [XmlElement("MessageId")]
        public int MessageId { get; set; }

        [XmlElement("MessageName")]
        public string MessageName { get; set; }

        [XmlElement("MessageSize")]
        public int MessageSize { get; set; }

        [XmlElement("Transmitter")]
        public string Transmitter { get; set; }

        [XmlElement("IsTxMessage")]
        public bool IsTxMessage { get; set; }

        [XmlElement("CycleTime")]
        public int CycleTime { get; set; }

        [XmlElement("CycleFlag")]
        public bool CycleFlag { get; set; }


        [XmlElement("IsCANFD")]
        public bool IsCANFD
        {
            get { return _isCANFD; }
            set { _isCANFD = value; }
        }

        [XmlElement("FDswitch")]
        public bool FDswitch
        {
            get { return _fdswitch; }
            set { _fdswitch = value; }
        }

        [XmlElement("PaddingValue")]
        public string PaddingValue { get; set; }

        [XmlElement("SignalGroup")]
        public SerializableDictionary<string, DbcSignal> SignalGroup { get; set; }

    }

    /// <summary>
    /// Root of a DbcFile document. The message lists are ObservableCollections, so bound WPF views
    /// are notified of additions and removals.
    /// </summary>
    [XmlRoot("DbcFile")]
    public class NewDbcFileHandle
    {
        [XmlIgnore]
        private Dictionary<string, string> _dicSignalLongSymbol = new Dictionary<string, string>();
        /// <summary>
        /// XmlSerializer never writes static members. These are shared by every instance and hold
        /// null until something assigns them.
        /// </summary>
        public static HashSet<string> NodeNameItems;
        public static string PaddingValue;

        public NewDbcFileHandle()
        {
            TxMessageItems = new ObservableCollection<NewDbcMessage>();
            RxMessageItems = new ObservableCollection<NewDbcMessage>();
        }

        /// <summary>
        /// Same bit mirroring as DbcSignal._GetStartBit; for example, 10 gives 13.
        /// </summary>
        private int _GetStartBit(int Origin)
        {
            int Index = Origin / 8;
            int Remainder = Origin % 8;
            return (Index + 1) * 8 - Remainder - 1;
        }

        [XmlElement("DbcName")]
        public string DbcFileName { get; set; }
                

        [XmlArray("TxMessageItems")]
        [XmlArrayItem("DbcMessage")]
        public ObservableCollection<NewDbcMessage> TxMessageItems { get; set; }

        [XmlArray("RxMessageItems")]
        [XmlArrayItem("DbcMessage")]
        public ObservableCollection<NewDbcMessage> RxMessageItems { get; set; }
    }

    /// <summary>
    /// Shares its root and array element names with NewDbcFileHandle. It differs in holding
    /// OldDbcMessage items in plain lists, and so in the layout of each message's SignalGroup.
    /// </summary>
    [XmlRoot("DbcFile")]
    public class OldDbcFileHandle
    {
        [XmlIgnore]
        private Dictionary<string, string> _dicSignalLongSymbol = new Dictionary<string, string>();
        public static HashSet<string> NodeNameItems;
        public static string PaddingValue;
       
        public OldDbcFileHandle()
        {
            TxMessageItems = new List<OldDbcMessage>();
            RxMessageItems = new List<OldDbcMessage>();
        }

        /// <summary>
        /// Same mirroring as above; for example, 0 gives 7.
        /// </summary>
        private int _GetStartBit(int Origin)
        {
            int Index = Origin / 8;
            int Remainder = Origin % 8;
            return (Index + 1) * 8 - Remainder - 1;
        }

        [XmlElement("DbcName")]
        public string DbcFileName { get; set; }


        [XmlArray("TxMessageItems")]
        [XmlArrayItem("DbcMessage")]
        public List<OldDbcMessage> TxMessageItems { get; set; }

        [XmlArray("RxMessageItems")]
        [XmlArrayItem("DbcMessage")]
        public List<OldDbcMessage> RxMessageItems { get; set; }
    }
    #endregion

    #region --- LDF related structure ---
    /// <summary>
    /// One schedule slot: a message name and its delay in milliseconds, kept as decimal so
    /// fractional delays are preserved.
    /// </summary>
    public class ScheMsg
    {

        public ScheMsg()
        {
            Message = "";
            DelayMs = 0;
        }

        /// <summary>
        /// Parses de with StringConvert.StringToDecimal, so both "10" and "1E1" give 10. Null or
        /// non-numeric text throws.
        /// </summary>
        public ScheMsg(string name, string de)
        {
            Message = name;
            DelayMs = StringConvert.StringToDecimal(de);
        }

        [XmlElement("Message")]
        public string Message { get; set; }

        [XmlElement("DelayMs")]
        public decimal DelayMs { get; set; }

    }

    /// <summary>
    /// A named schedule table whose ScheMsgItems keep the slots in list order; each item is written
    /// as a ScheMsg element by default.
    /// </summary>
    public class LdfSchedule
    {
        public LdfSchedule()
        {

            ScheMsgItems = new ObservableCollection<ScheMsg>();
        }

        [XmlElement("ScheduleName")]
        public string ScheduleName { get; set; }

        [XmlArray("ScheMsgItems")]
        public ObservableCollection<ScheMsg> ScheMsgItems { get; set; }
    }

    /// <summary>
    /// LDF message with string-keyed signals. Unlike the DBC layouts it has no CAN FD fields, and
    /// its SignalGroup has no attribute, so it is written under the property name.
    /// </summary>
    public class OldLdfMessage
    {
        public OldLdfMessage()
        {
            SignalGroup = new SerializableDictionary<string, DbcSignal>();
            PaddingValue = "00";
        }

        [XmlElement("MessageId")]
        public int MessageId { get; set; }

        [XmlElement("MessageName")]
        public string MessageName { get; set; }

        [XmlElement("MessageSize")]
        public int MessageSize { get; set; }

        [XmlElement("Transmitter")]
        public string Transmitter { get; set; }

        [XmlElement("IsTxMessage")]
        public bool IsTxMessage { get; set; }

        [XmlElement("CycleTime")]
        public int CycleTime { get; set; }

        [XmlElement("CycleFlag")]
        public bool CycleFlag { get; set; }

        [XmlElement("PaddingValue")]
        public string PaddingValue { get; set; }

        public SerializableDictionary<string, DbcSignal> SignalGroup { get; set; }
    }

    /// <summary>
    /// LDF message whose signals sit in an ObservableCollection, so bound views see additions and
    /// removals.
    /// </summary>
    public class NewLdfMessage
    {
        private int _messageId;

        private string _messageName = "";

        public NewLdfMessage()
        {
            SignalGroup = new ObservableCollection<DbcSignal>();
            PaddingValue = "00";
        }

        /// <summary>
        /// Convert the new message struct from the old ldf messge format
        /// </summary>
        /// <param name="oldmsg"></param>
        public void ConvertFromOldLdfMessage(OldLdfMessage oldmsg)
        {
            this.MessageId = oldmsg.MessageId;
            this.MessageName = oldmsg.MessageName;
            this.MessageSize = oldmsg.MessageSize;
            this.Transmitter = oldmsg.Transmitter;
            this.IsTxMessage = oldmsg.IsTxMessage;
            this.CycleTime = oldmsg.CycleTime;
            this.CycleFlag = oldmsg.CycleFlag;
            this.PaddingValue = oldmsg.PaddingValue;
            // As in the DBC conversion, SignalGroup is replaced rather than merged, the keys are
            // dropped, and the DbcSignal objects are shared with oldmsg.
            this.SignalGroup = new ObservableCollection<DbcSignal>();
            foreach (DbcSignal signal in oldmsg.SignalGroup.Values)
            {
                this.SignalGroup.Add(signal);
            }
        }

        [XmlElement("MessageId")]
        public int MessageId
        {
            get { return _messageId; }
            set { _messageId = value; }
        }

        [XmlElement("MessageName")]
        public string MessageName
        {
            get { return _messageName; }
            set { _messageName = value; }
        }

        [XmlIgnore]
        public string MessageString
        {
            // Same formatting as NewDbcMessage.MessageString; for example, id 35 is shown as 0x23.
            get { return string.Format("{0}(0x{1:X})", MessageName, MessageId); }
        }

        [XmlElement("MessageSize")]
        public int MessageSize { get; set; }

        [XmlElement("Transmitter")]
        public string Transmitter { get; set; }

        [XmlElement("IsTxMessage")]
        public bool IsTxMessage { get; set; }

        [XmlElement("CycleTime")]
        public int CycleTime { get; set; }

        [XmlElement("CycleFlag")]
        public bool CycleFlag { get; set; }

        [XmlElement("PaddingValue")]
        public string PaddingValue { get; set; }

        public ObservableCollection<DbcSignal> SignalGroup { get; set; }
    }

    /// <summary>
    /// Root of an LdfFile document whose message collections use LdfMessage item elements.
    /// Schedules are held both in the string-keyed LdfScheduleGroup and in a separate
    /// ScheduleNameList.
    /// </summary>
    [XmlRoot("LdfFile")]
    public class OldLdfFileHandle
    {
        public static HashSet<string> NodeNameItems;
        public static string PaddingValue;

        public OldLdfFileHandle()
        {
            TxMessageItems = new ObservableCollection<OldLdfMessage>();
            RxMessageItems = new ObservableCollection<OldLdfMessage>();
            LdfScheduleGroup = new SerializableDictionary<string, LdfSchedule>();
            // Nothing in this class keeps ScheduleNameList in step with the keys of
            // LdfScheduleGroup.
            ScheduleNameList = new ObservableCollection<string>();
        }

        [XmlElement("LdfName")]
        public string LdfFileName { get; set; }

        [XmlArray("TxMessageItems")]
        [XmlArrayItem("LdfMessage")]
        public ObservableCollection<OldLdfMessage> TxMessageItems { get; set; }

        [XmlArray("RxMessageItems")]
        [XmlArrayItem("LdfMessage")]
        public ObservableCollection<OldLdfMessage> RxMessageItems { get; set; }

        public SerializableDictionary<string, LdfSchedule> LdfScheduleGroup { get; set; }

         public ObservableCollection<string> ScheduleNameList { get; set; }
}
    #endregion

}
