/*
 * Holds the description of one signal as a plain data object that XmlSerializer can write and
 * read. It covers bit position and length, byte order, signedness, the linear scaling to a
 * physical value, limits, unit, LED placements and a list of named raw values. DbcSignalValueItem
 * pairs one raw value with its text and is stored in DbcSignal's Items array. Both classes are
 * fields behind get/set properties with no checks on any value, and the XML element names come
 * from the attributes.
 */
namespace WpfClassLibrary.DataModel
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// Public, with a parameterless constructor, so XmlSerializer can create it while reading the
    /// Items array.
    /// </summary>
    public class DbcSignalValueItem
    {
        string _Description;    // 值說明.
        uint _Value;            // 值.

        /// <summary>
        /// XmlSerializer calls this constructor, so an element that lacks Description or Value
        /// keeps these defaults.
        /// </summary>
        public DbcSignalValueItem() // constructor.
        {
            this.Description = "default description";
            this.Value = 0;
        }

        /// <summary>
        /// Stores both arguments exactly as given; a null description is kept.
        /// </summary>
        public DbcSignalValueItem(string Des, uint V) // constructor.
        {
            this.Description = Des;
            this.Value = V;
        }

        //====================================================================

        [XmlElement("Description")]
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        // get,set (Value) :值.
        [XmlElement("Value")]
        public uint Value
        {
            get { return _Value; }
            set { _Value = value; }
        }
    }

    //========================================================================

    [XmlRootAttribute("DbcSignal")]
    public class DbcSignal
    {
        string _SignalName;                     // 訊號名稱.
        int _startBit;                          // 訊號起始位元.
        int _signalSize;                        // 訊號佔用大小(位元).
        bool _byteOrder = false;
        //- byteOrder(true)代表intel格式;byteOrder(false)代表Motorola格式.
        bool _valueType = false;                // true:有號整數.
        decimal _factor;                        // 放大倍數_物理值=原始值*_factor+_offset.
        decimal _offset;                        // 物理值偏移量_物理值=原始值*_factor+_offset.
        decimal _minimum;                       // 物理值最小值.
        decimal _maximum;                       // 物理值最大值.
        string _Unit;                           // 訊號單位.
        List<LedInfo> _LedItems = null;         // LED片選位置與偏移量.
        string _ValueTableName;                 // 對應值表名稱.
        List<string> _ReceiveNodes;             // 接收此訊號的節點名稱列表.
        List<DbcSignalValueItem> _ValueItems;   // 選項值列表.

        //====================================================================

        // constructor.
        public DbcSignal()
        {
            // Every list starts empty and every string non-null, so code reading a newly built
            // signal can iterate and concatenate without null checks.
            ValueItems = new List<DbcSignalValueItem>();
            LedItems = new List<LedInfo>();
            SignalName = "default";
            Unit = "";
            ValueTableName = "";
            ReceiveNodes = new List<string>();
        }

        //====================================================================

        // 取得物理值起始位置.
        private int _GetStartBit(int Origin)
        {
            // Mirrors the bit index inside its byte while keeping the byte: byte Origin / 8 stays
            // and bit b becomes 7 - b. Example: Origin 12 is byte 1, bit 4, giving 8 * 2 - 4 - 1 =
            // 11; 0 gives 7 and 7 gives 0. Applying it twice returns the input.
            int _regionNum = Origin / 8;
            int _modVal = Origin % 8;
            return (8 * (_regionNum + 1) - _modVal - 1);
        }

        //====================================================================

        // SignalName : 訊號名稱.
        [XmlElement("SignalName")]
        public string SignalName
        {
            get { return _SignalName; }
            set { _SignalName = value; }
        }

        // StartBit : 訊號起始位元：訊號高位的位址.
        // ByteOrderFlag : 位元順序 True:Intel格式(LSB) False:Motorola格式(MSB).
        [XmlElement("StartBit")]
        public int StartBit
        {
            // Stored as given; nothing compares it with SignalSize or with any frame length.
            get { return _startBit; }
            set { _startBit = value; }
        }

        // SignalSize : 訊號佔用大小(Bits).
        [XmlElement("SignalSize")]
        public int SignalSize
        {
            get { return _signalSize; }
            set { _signalSize = value; }
        }

        // _byteOrder:位元組排列方式欄位值(true:intel格式, false:Motorola格式).為了XML格式它被改為ByteOrderFlag.
        [XmlElement("ByteOrderFlag")]
        public bool ByteOrderFlag
        {
            get { return _byteOrder; }
            set { _byteOrder = value; }
        }

        // is signed tag(false:unsigned integer, true: signed integer).
        [XmlElement("ValueTypeFlag")]
        public bool ValueTypeFlag
        {
            get { return _valueType; }
            set { _valueType = value; }
        }

        // physical value = raw value * factor + offset.
        //Factor : 值放大倍數_物理值=原始值*_factor+_offset.
        [XmlElement("Factor")]
        public decimal Factor
        {
            // With Factor 0.5 and Offset -40, a raw value of 100 gives 100 * 0.5 - 40 = 10;
            // decimal keeps fractions such as 0.5 exact.
            get { return _factor; }
            set { _factor = value; }
        }

        //Offset : 物理值偏移量_物理值=原始值*_factor+_offset.
        [XmlElement("Offset")]
        public decimal Offset
        {
            get { return _offset; }
            set { _offset = value; }
        }

        // Minimum : 物理值最小值.
        [XmlElement("Minimum")]
        public decimal Minimum
        {
            // Nothing here checks that Minimum is at most Maximum, or that scaled values fall
            // between them.
            get { return _minimum; }
            set { _minimum = value; }
        }

        // Maximum : 物理值最大值.
        [XmlElement("Maximum")]
        public decimal Maximum
        {
            get { return _maximum; }
            set { _maximum = value; }
        }

        //Unit : 訊號單位.
        [XmlElement("Unit")]
        public string Unit
        {
            get { return _Unit; }
            set { _Unit = value; }
        }

        //====================================================================

        // get,set (LedItems) : LED片選列表.
        [XmlArray("LedItems")]
        [XmlArrayItem("Led")]
        public List<LedInfo> LedItems
        {
            // Serialized as a LedItems element holding one Led element per entry.
            get { return _LedItems; }
            set { _LedItems = value; }
        }

        //====================================================================

        // get,set (ValueTableName) :值表名稱.
        [XmlIgnore]
        public string ValueTableName
        {
            // ValueTableName and ReceiveNodes are marked XmlIgnore, so they are neither written
            // nor read. After deserialization they hold the constructor's empty string and empty
            // list.
            get { return _ValueTableName; }
            set { _ValueTableName = value; }
        }

        // get,set (ReceiveNodes) :接收此訊號的節點名稱列表.
        [XmlIgnore]
        public List<string> ReceiveNodes
        {
            get { return _ReceiveNodes; }
            set { _ReceiveNodes = value; }
        }

        // get,set (ValueItems) :選項值列表.
        [XmlArray("Items", IsNullable = false)]
        public List<DbcSignalValueItem> ValueItems
        {
            // Serialized as an Items element holding one element per DbcSignalValueItem. With
            // IsNullable false, a null list writes no Items element at all rather than one marked
            // nil.
            get { return _ValueItems; }
            set { _ValueItems = value; }
        }

    } // class DbcSignal

} // namespace WpfClassLibrary.DataModel
