/*
 * Holds one set of bus and diagnostic settings that XmlSerializer writes and reads under a
 * VSpySetting root, with ByteInfo, AddressMode and CommandIDInfo records nested inside. Numeric
 * identifiers are kept as int or byte behind XmlIgnore and exposed through string properties that
 * convert to and from unpadded hexadecimal. Several getters substitute a fallback value and store
 * it back into the field, so after the first read the stored value can differ from what was set or
 * deserialized. Collection fields start as null.
 */
using WelreTia.EnumDefine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace WelreTia.Setting
{
    [XmlRoot("VSpySetting")]
    public class VSpySetting
    {
        private string _NetWork;
        private eCanBaudRateTypes _CAN_BaudRate;
        private eLinBaudRateTypes _LIN_BaudRate;
        private string _ProjectName;

        private string _PaddingValue;
        /// <summary>
        /// PhyId, FuncId and RxId are kept as int and serialized as hex text through PhyIdString,
        /// FuncIdString and RxIdString.
        /// </summary>
        private int _PhyId;
        private int _FuncId;
        private int _RxId;
        private byte _DiagnoseB0;
        private string _LinProtocol;
        private bool _DiagnoseSpecialFlag;
        private TotalByteInfo _ByteInfos;

        /// <summary>
        /// None of the collection fields is initialised, so UnlockInfos, NodeNameItems and the
        /// lists below are null until assigned or filled from XML.
        /// </summary>
        private List<UnlockInfo> _UnlockInfos;
        private HashSet<string> _NodeNameItems;
        private byte _CypressId;
        private List<AddressMode> _AddressModeList;
        private List<CommandIDInfo> _CommandIdInfoList;
        private List<string> _BootCommandIdList;
        private List<string> _AppCommandIdList;
        private eProductProtocol _ProductProtocol;
        private eTouchChip _TouchChip;
        private eTouchAcquireType _TouchAcquireType;

        /// <summary>
        /// Hidden from the serializer because PhyIdString already uses the PhyId element name.
        /// </summary>
        [XmlIgnore]
        public int PhyId
        {
            get { return _PhyId; }
            set { _PhyId = value; }
        }
        [XmlIgnore]
        public int FuncId
        {
            get { return _FuncId; }
            set { _FuncId = value; }
        }
        [XmlIgnore]
        public int RxId
        {
            get { return _RxId; }
            set { _RxId = value; }
        }
        [XmlIgnore]
        public byte DiagnoseB0
        {
            get { return _DiagnoseB0; }
            set { _DiagnoseB0 = value; }
        }



        [XmlElement("NetWork")]
        public string NetWork
        {
            get
            {
                // A null NetWork reads as "CAN" and that value is stored. It is therefore also
                // what gets written when the XML had no NetWork element.
                if (_NetWork == null) _NetWork = "CAN";
                return _NetWork;
            }
            set
            {
                _NetWork = value;
            }
        }
        [XmlElement("CAN_BaudRate")]
        public eCanBaudRateTypes CAN_BaudRate
        {
            get
            {
                // Baud_20000 is never returned. Reading it replaces the stored value with
                // Baud_500000, so setting Baud_20000 and reading back gives Baud_500000.
                if (_CAN_BaudRate == eCanBaudRateTypes.Baud_20000)
                    _CAN_BaudRate = eCanBaudRateTypes.Baud_500000;
                return _CAN_BaudRate;
            }
            set { _CAN_BaudRate = value; }
        }
        [XmlElement("LIN_BaudRate")]
        public eLinBaudRateTypes LIN_BaudRate
        {
            get
            {
                // Baud_None is likewise replaced by Baud_19200 on the first read and stays
                // replaced.
                if(_LIN_BaudRate==eLinBaudRateTypes.Baud_None)
                    _LIN_BaudRate = eLinBaudRateTypes.Baud_19200;
                return _LIN_BaudRate;
            }
            set { _LIN_BaudRate = value; }
        }
        [XmlElement("ProjectName")]
        public string ProjectName 
        { 
            get 
            {
                // Turns null into an empty string and keeps it, so this getter never returns null.
                if (_ProjectName == null) _ProjectName = "";
                return _ProjectName; 
            }
            set
            {
                _ProjectName = value;
            }
        }
        /// <summary>
        /// Unlike the properties above, LinProtocol has no fallback and can return null.
        /// </summary>
        [XmlElement("LinProtocol")]
        public string LinProtocol
        {
            get { return _LinProtocol; }
            set { _LinProtocol = value; }
        }


        [XmlElement("PhyId")]
        public string PhyIdString
        {
            // Written without padding, so 0x7DF becomes "7df". A negative id is written as eight
            // hex digits in two's complement; for example, -1 becomes "ffffffff", which
            // Convert.ToInt32 reads back as -1.
            get { return Convert.ToString(this.PhyId, 16); }
            // Hex text longer than eight digits, or text with non-hex characters, throws while the
            // setting is read.
            set { this.PhyId = Convert.ToInt32(value, 16); }
        }

        [XmlElement("FuncId")]
        public string FuncIdString
        {
            get { return Convert.ToString(this.FuncId, 16); }
            set { this.FuncId = Convert.ToInt32(value, 16); }
        }

        [XmlElement("RxId")]
        public string RxIdString
        {
            get { return Convert.ToString(this.RxId, 16); }
            set { this.RxId = Convert.ToInt32(value, 16); }
        }

        [XmlElement("DiagnoseSpecialFlag")]
        public bool DiagnoseSpecialFlag
        {
            get { return _DiagnoseSpecialFlag; }
            set { _DiagnoseSpecialFlag = value; }
        }

        [XmlElement("DiagnoseB0")]
        public string DiagnoseB0String
        {
            // Not padded like the ByteInfo bytes, so 0x05 is written as "5". Both "5" and "05"
            // parse back to the same byte.
            get { return Convert.ToString(this.DiagnoseB0, 16); }
            set { this.DiagnoseB0 = Convert.ToByte(value, 16); }
        }

        [XmlElement("ByteInfos")]
        public TotalByteInfo ByteInfos
        {
            get { return _ByteInfos; }
            set { _ByteInfos = value; }
        }

        [XmlArray("UnlockInfos")]
        [XmlArrayItem("UnlockInfo")]
        public List<UnlockInfo> UnlockInfos
        {
            get { return _UnlockInfos; }
            set { _UnlockInfos = value; }
        }

        /// <summary>
        /// Because this is a HashSet, duplicate node names in the XML collapse to one entry, and
        /// the written order is whatever order the set enumerates.
        /// </summary>
        [XmlArray("NodeNameItems")]
        [XmlArrayItem("NodeName")]
        public HashSet<string> NodeNameItems
        {
            get { return _NodeNameItems; }
            set { _NodeNameItems = value; }
        }
        [XmlElement("PaddingValue")]
        public string PaddingValue
        {
            get
            { 
                // The fallback is a fixed text of eight space-separated "00" pairs. This class
                // stores it only as a string and does not parse it into bytes.
                if (_PaddingValue == null) _PaddingValue = "00 00 00 00 00 00 00 00";
                return _PaddingValue;
            }
            set { _PaddingValue = value; }
        }
        [XmlIgnore]
        public byte CypressId
        {
            get { return _CypressId; }
            set { _CypressId = value; }
        }
        [XmlElement("CypressId")]
        public string CypressIdString
        {
            // Same unpadded hex as DiagnoseB0String. Values above ff fail because the target is a
            // byte.
            get { return Convert.ToString(this.CypressId, 16); }
            set { this.CypressId = Convert.ToByte(value, 16); }
        }

        [XmlArray("AddressModeList")]
        [XmlArrayItem("AddressMode")]
        public List<AddressMode> AddressModeList
        {
            get { return _AddressModeList; }
            set { _AddressModeList = value; }
        }
        [XmlArray("CommandIdInfoList")]
        [XmlArrayItem("CommandIdInfo")]
        public List<CommandIDInfo> CommandIdInfoList
        {
            get { return _CommandIdInfoList; }
            set { _CommandIdInfoList = value; }
        }
        /// <summary>
        /// Boot and app command ids are kept as raw strings, with no hex conversion or validation
        /// in this class.
        /// </summary>
        [XmlArray("BootCommandIdList")]
        [XmlArrayItem("BootCommandId")]
        public List<string> BootCommandIdList
        {
            get { return _BootCommandIdList; }
            set { _BootCommandIdList = value; }
        }

        [XmlArray("AppCommandIdList")]
        [XmlArrayItem("AppCommandId")]
        public List<string> AppCommandIdList {
            get { return _AppCommandIdList; }
            set { _AppCommandIdList=value; }
        }

        /// <summary>
        /// These enum properties, like the baud rates above, have no string companion, so the
        /// serializer writes the enum value itself, by member name unless the enum type maps it
        /// otherwise.
        /// </summary>
        [XmlElement("ProductProtocol")]
        public eProductProtocol ProductProtocol
        {
            get { return _ProductProtocol; }
            set { _ProductProtocol = value; }
        }
        [XmlElement("TouchChip")]
        public eTouchChip TouchChip
        {
            get { return _TouchChip; }
            set { _TouchChip = value; }
        }
        [XmlElement("TouchAcquireType")]
        public eTouchAcquireType TouchAcquireType
        {
            get { return _TouchAcquireType; }
            set { _TouchAcquireType = value; }
        }
    }
}
