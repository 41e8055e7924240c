/*
 * Defines the XML-serializable settings model: a root that holds shared-folder connection details,
 * a tool-options record, and a large VSpySetting record built from nested frame, unlock,
 * address-mode and command-ID records. Byte and integer values are kept in typed properties marked
 * XmlIgnore, and each has a string twin that the serializer writes as hexadecimal text and parses
 * back through its setter. Code therefore reads the typed property, while the XML only ever holds
 * the hex text. Several VSpySetting getters replace a null or zero backing field with a default
 * and store it, so a default is also written out on the next serialization.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace WelreTia.Setting
{
    [XmlRoot("GeneralSetting")]
    public class GeneralSetting
    {
        [XmlElement("SharedFolders_config")]
        public SharedFoldersConfig SF_config { get; set; }
    }

    /// <summary>
    /// XmlRoot applies only when this type is serialized on its own; nested under GeneralSetting,
    /// the element is named SharedFolders_config, and all four values are stored as attributes
    /// rather than child elements.
    /// </summary>
    [XmlRoot("SharedFoldersConfig")]
    public class SharedFoldersConfig
    {
        [XmlAttribute("Ipaddress")]
        public string Ipaddress { get; set; }
        [XmlAttribute("Path")]
        public string Path { get; set; }
        [XmlAttribute("Account")]
        public string Account { get; set; }
        [XmlAttribute("Password")]
        public string Password { get; set; }
    }

    [XmlRoot("ToolSetting")]
    public class ToolSetting
    {
        [XmlElement("HostPlantName")]
        public string HostPlantName { get; set; }

        [XmlElement("ProjectName")]
        public string ProjectName { get; set; }

        [XmlElement("ProductName")]
        public string ProductName { get; set; }

        /// <summary>
        /// Booleans are written by XmlSerializer as the XML literals true or false; other spellings
        /// fail to parse.
        /// </summary>
        [XmlElement("DPSKey")]
        public bool DPSKey { get; set; }

        [XmlElement("UnlockKey")]
        public string UnlockKey { get; set; }

        [XmlElement("KeyOperaMachine")]
        public string KeyOperaMachine { get; set; }

        [XmlElement("IsFillMsg")]
        public bool IsFillMsg { get; set; }

        /// <summary>
        /// FillByte stays plain text; unlike the hex twins below, nothing here converts or checks
        /// it.
        /// </summary>
        [XmlElement("FillByte")]
        public string FillByte { get; set; }
    }

    /// <summary>
    /// Holds one eight-byte frame plus its Dlc and Period, as used by the mode entries of
    /// TotalByteInfo.
    /// </summary>
    public class ByteInfo
    {
        /// <summary>
        /// B0 to B7 never reach the XML directly; their content travels through B0String to
        /// B7String.
        /// </summary>
        [XmlIgnore]
        public byte B0 { get; set; }

        [XmlIgnore]
        public byte B1 { get; set; }

        [XmlIgnore]
        public byte B2 { get; set; }

        [XmlIgnore]
        public byte B3 { get; set; }

        [XmlIgnore]
        public byte B4 { get; set; }

        [XmlIgnore]
        public byte B5 { get; set; }

        [XmlIgnore]
        public byte B6 { get; set; }

        [XmlIgnore]
        public byte B7 { get; set; }

        /// <summary>
        /// Dlc and Period are written as decimal numbers, unlike B0 to B7, which are written in
        /// hex.
        /// </summary>
        [XmlElement("Dlc")]
        public byte Dlc { get; set; }

        [XmlElement("Period")]
        public int Period { get; set; }

        [XmlElement("B0")]
        public string B0String
        {
            // Convert.ToString with base 16 gives lowercase hex with no leading zero, so PadLeft
            // makes it two digits: 10 becomes "a" and then "0a", and 255 stays "ff".
            get
            {
                string st = System.Convert.ToString(B0, 16).PadLeft(2, '0');
                return st;
            }
            // Parsing is base 16 and ignores case, so "0A" and "0a" both give 10; text that is not
            // hex, or a value above ff, throws, which aborts deserialization of the whole
            // document.
            set
            {
                B0 = System.Convert.ToByte(value, 16);
            }
        }

        [XmlElement("B1")]
        public string B1String
        {
            get
            {
                string st = System.Convert.ToString(B1, 16).PadLeft(2, '0');
                return st;
            }
            set
            {
                B1 = System.Convert.ToByte(value, 16);
            }
        }

        [XmlElement("B2")]
        public string B2String
        {
            get
            {
                string st = System.Convert.ToString(B2, 16).PadLeft(2, '0');
                return st;
            }
            set
            {
                B2 = System.Convert.ToByte(value, 16);
            }
        }

        [XmlElement("B3")]
        public string B3String
        {
            get
            {
                string st = System.Convert.ToString(B3, 16).PadLeft(2, '0');
                return st;
            }
            set
            {
                B3 = System.Convert.ToByte(value, 16);
            }
        }

        [XmlElement("B4")]
        public string B4String
        {
            get
            {
                string st = System.Convert.ToString(B4, 16).PadLeft(2, '0');
                return st;
            }
            set
            {
                B4 = System.Convert.ToByte(value, 16);
            }
        }

        [XmlElement("B5")]
        public string B5String
        {
            get
            {
                string st = System.Convert.ToString(B5, 16).PadLeft(2, '0');
                return st;
            }
            set
            {
                B5 = System.Convert.ToByte(value, 16);
            }
        }

        [XmlElement("B6")]
        public string B6String
        {
            get
            {
                string st = System.Convert.ToString(B6, 16).PadLeft(2, '0');
                return st;
            }
            set
            {
                B6 = System.Convert.ToByte(value, 16);
            }
        }

        /// <summary>
        /// Same two-digit hex round trip as B0String, covering the last data byte.
        /// </summary>
        [XmlElement("B7")]
        public string B7String
        {
            get
            {
                string st = System.Convert.ToString(B7, 16).PadLeft(2, '0');
                return st;
            }
            set
            {
                B7 = System.Convert.ToByte(value, 16);
            }
        }
    }

    /// <summary>
    /// Groups five frames whose XML names differ from the property names; ByteInfo3E, for example,
    /// is stored under Maintain. A frame whose element is absent leaves its property null.
    /// </summary>
    public class TotalByteInfo
    {
        [XmlElement("Maintain")]
        public ByteInfo ByteInfo3E { get; set; }

        [XmlElement("DefaultMode")]
        public ByteInfo ByteInfoDefaultMode { get; set; }

        [XmlElement("ExMode")]
        public ByteInfo ByteInfoExMode { get; set; }

        [XmlElement("CodeMode")]
        public ByteInfo ByteInfoCodeMode { get; set; }

        [XmlElement("CodingMode")]
        public ByteInfo ByteInfoCodingMode { get; set; }
    }

    public class UnlockInfo
    {
        [XmlIgnore]
        public byte Level { get; set; }

        [XmlElement("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Level round-trips as two-digit hex in the same way as the ByteInfo bytes, so a level of
        /// 1 is written as "01".
        /// </summary>
        [XmlElement("Level")]
        public string LevelString
        {
            get
            {
                string st = System.Convert.ToString(Level, 16).PadLeft(2, '0');
                return st;
            }
            set
            {
                Level = System.Convert.ToByte(value, 16);
            }
        }
    }

    public class AddressMode
    {
        [XmlIgnore]
        public byte Mode { get; set; }

        [XmlElement("Mode")]
        public string ModeString
        {
            get
            {
                string st = System.Convert.ToString(Mode, 16).PadLeft(2, '0');
                return st;
            }
            set
            {
                Mode = System.Convert.ToByte(value, 16);
            }
        }

        /// <summary>
        /// Each Address item is a byte written in decimal, while Mode beside it is written in hex,
        /// so the two fields need different notation when edited by hand.
        /// </summary>
        [XmlArray("Addresses")]
        [XmlArrayItem("Address")]
        public List<byte> Addresses { get; set; }
    }

    public class CommandIDInfo
    {
        [XmlIgnore]
        public byte CommandID { get; set; }

        [XmlElement("CommandID")]
        public string CommandIDStr
        {
            get
            {
                string st = System.Convert.ToString(CommandID, 16).PadLeft(2, '0');
                return st;
            }
            set
            {
                CommandID = System.Convert.ToByte(value, 16);
            }
        }

        /// <summary>
        /// Len is a plain byte in decimal; only CommandID goes through the hex twin.
        /// </summary>
        [XmlElement("Len")]
        public byte CommandIDLen { get; set; }
    }

    [XmlRoot("VSpySetting")]
    public class VSpySetting
    {
        /// <summary>
        /// The getter stores "CAN" when the field is null, so a new instance serializes NetWork as
        /// CAN even if nothing set it.
        /// </summary>
        string _NetWork;
        [XmlElement("NetWork")]
        public string NetWork
        {
            get
            {
                if (_NetWork == null)
                    _NetWork = "CAN";
                return _NetWork;
            }
            set { _NetWork = value; }
        }

        EnumDefine.eCanBaudRateTypes _CAN_BaudRate;
        [XmlElement("CAN_BaudRate")]
        public EnumDefine.eCanBaudRateTypes CAN_BaudRate
        {
            // The enum is compared with the constant 0, so any value equal to zero, including one
            // read from XML, is replaced by Baud_500000 when first read.
            get
            {
                if (_CAN_BaudRate == 0)
                    _CAN_BaudRate = EnumDefine.eCanBaudRateTypes.Baud_500000;
                return _CAN_BaudRate;
            }
            set
            {
                _CAN_BaudRate = value;
            }
        }

        EnumDefine.eLinBaudRateTypes _LIN_BaudRate;
        [XmlElement("LIN_BaudRate")]
        public EnumDefine.eLinBaudRateTypes LIN_BaudRate
        {
            // Same zero-means-default rule as CAN_BaudRate, with Baud_19200 as the fallback.
            get
            {
                if (_LIN_BaudRate == 0)
                    _LIN_BaudRate = EnumDefine.eLinBaudRateTypes.Baud_19200;
                return _LIN_BaudRate;
            }
            set
            {
                _LIN_BaudRate = value;
            }
        }

        string _ProjectName;
        [XmlElement("ProjectName")]
        public string ProjectName
        {
            // Null becomes an empty string, so callers never get null from this getter.
            get
            {
                if (_ProjectName == null)
                    _ProjectName = "";
                return _ProjectName;
            }
            set { _ProjectName = value; }
        }

        [XmlElement("LinProtocol")]
        public string LinProtocol { get; set; }

        [XmlIgnore]
        public int PhyId { get; set; }
        [XmlElement("PhyId")]
        public string PhyIdString
        {
            // Unlike the byte twins, this hex text is not padded: 2016 is written as "7e0". A
            // negative id becomes eight hex digits, and ToInt32 reads those back to the same
            // negative value.
            get
            {
                string st = System.Convert.ToString(PhyId, 16);
                return st;
            }
            set
            {
                PhyId = System.Convert.ToInt32(value, 16);
            }
        }

        [XmlIgnore]
        public int FuncId { get; set; }
        [XmlElement("FuncId")]
        public string FuncIdString
        {
            get
            {
                string st = System.Convert.ToString(FuncId, 16);
                return st;
            }
            // Input that is not hex or is wider than 32 bits throws during deserialization.
            set
            {
                FuncId = System.Convert.ToInt32(value, 16);
            }
        }

        [XmlIgnore]
        public int RxId { get; set; }
        [XmlElement("RxId")]
        public string RxIdString
        {
            get
            {
                string st = System.Convert.ToString(RxId, 16);
                return st;
            }
            set
            {
                RxId = System.Convert.ToInt32(value, 16);
            }
        }

        [XmlElement("DiagnoseSpecialFlag")]
        public bool DiagnoseSpecialFlag { get; set; }

        [XmlIgnore]
        public byte DiagnoseB0 { get; set; }

        [XmlElement("DiagnoseB0")]
        public string DiagnoseB0String
        {
            // This hex is not padded either, so 5 is written as "5" rather than "05"; the setter
            // accepts both forms.
            get
            {
                string st = System.Convert.ToString(DiagnoseB0, 16);
                return st;
            }
            set
            {
                DiagnoseB0 = System.Convert.ToByte(value, 16);
            }
        }

        [XmlElement("ByteInfos")]
        public TotalByteInfo ByteInfos { get; set; }

        [XmlArray("UnlockInfos")]
        [XmlArrayItem("UnlockInfo")]
        public List<UnlockInfo> UnlockInfos { get; set; }

        /// <summary>
        /// The items are added to a set as they are read, so repeated node names collapse into one
        /// entry and the order in the file is not kept.
        /// </summary>
        [XmlArray("NodeNameItems")]
        [XmlArrayItem("NodeName")]
        public HashSet<string> NodeNameItems { get; set; }

        string _PaddingValue;
        [XmlElement("PaddingValue")]
        public string PaddingValue
        {
            get
            {
                // The default is eight space-separated "00" pairs; the text is stored as given and
                // is never split or checked here.
                if (_PaddingValue == null)
                    _PaddingValue = "00 00 00 00 00 00 00 00";
                return _PaddingValue;
            }
            set
            {
                _PaddingValue = value;
            }
        }

        [XmlIgnore]
        public byte CypressId { get; set; }

        [XmlElement("CypressId")]
        public string CypressIdString
        {
            // CypressId uses unpadded hex like DiagnoseB0, so values below 16 are written as one
            // digit.
            get
            {
                string st = System.Convert.ToString(CypressId, 16);
                return st;
            }
            set
            {
                CypressId = System.Convert.ToByte(value, 16);
            }
        }

        [XmlArray("AddressModeList")]
        [XmlArrayItem("AddressMode")]
        public List<AddressMode> AddressModeList { get; set; }

        [XmlArray("CommandIdInfoList")]
        [XmlArrayItem("CommandIdInfo")]
        public List<CommandIDInfo> CommandIdInfoList { get; set; }

        /// <summary>
        /// Boot and app command ids stay strings; unlike CommandIDInfo, no hex conversion is
        /// applied to them.
        /// </summary>
        [XmlArray("BootCommandIdList")]
        [XmlArrayItem("BootCommandId")]
        public List<string> BootCommandIdList { get; set; }

        [XmlArray("AppCommandIdList")]
        [XmlArrayItem("AppCommandId")]
        public List<string> AppCommandIdList { get; set; }

        /// <summary>
        /// Enum values are written by member name, and a name in the XML that matches no member
        /// makes deserialization fail.
        /// </summary>
        [XmlElement("ProductProtocol")]
        public eProductProtocol ProductProtocol { get; set; }

        [XmlElement("TouchChip")]
        public eTouchChip TouchChip { get; set; }

        [XmlElement("TouchAcquireType")]
        public eTouchAcquireType TouchAcquireType { get; set; }
    }
}
