/*
 * Defines XML-serializable records for byte-level settings. ByteInfo holds eight byte slots plus
 * Dlc and Period. TotalByteInfo groups five ByteInfo records under fixed element names.
 * AddressMode pairs a mode byte with a byte list, and CommandIDInfo pairs a command byte with a
 * length. Each byte that appears as hex lives behind an XmlIgnore property and reaches the XML
 * only through a companion string property, whose setter parses the text back into the byte.
 * Values without a string companion, such as Dlc, Period, Len and Addresses entries, are written
 * as plain decimal numbers.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace WelreTia.Setting
{
    /// <summary>
    /// Eight byte slots B0 through B7 together with Dlc and Period. Every field is zero after the
    /// parameterless constructor, which XmlSerializer needs in order to create instances while
    /// reading.
    /// </summary>
    public class ByteInfo
    {
        #region Field
        /// <summary>
        /// Backing store for the eight slots. Their XML form comes from the matching BnString
        /// properties, not from these fields.
        /// </summary>
        private byte _B0;
        private byte _B1;
        private byte _B2;
        private byte _B3;
        private byte _B4;
        private byte _B5;
        private byte _B6;
        private byte _B7;

        /// <summary>
        /// Written to XML in decimal through Dlc, unlike B0 to B7. Nothing here ties it to how many
        /// slots hold data.
        /// </summary>
        private byte _Dlc;
        
        /// <summary>
        /// Written in decimal; this code puts no range or unit on it.
        /// </summary>
        private int _Period;
        #endregion

        public ByteInfo()
        {
        }

        #region Property
        /// <summary>
        /// Hidden from the serializer so that B0 is written once, as hex text from B0String, rather
        /// than also as a decimal element with the same name.
        /// </summary>
        [XmlIgnore]
        public byte B0
        {
            get { return _B0; }
            set { _B0 = value; }
        }

        [XmlIgnore]
        public byte B1
        {
            get { return _B1; }
            set { _B1 = value; }
        }

        [XmlIgnore]
        public byte B2
        {
            get { return _B2; }
            set { _B2 = value; }
        }

        [XmlIgnore]
        public byte B3
        {
            get { return _B3; }
            set { _B3 = value; }
        }

        [XmlIgnore]
        public byte B4
        {
            get { return _B4; }
            set { _B4 = value; }
        }

        [XmlIgnore]
        public byte B5
        {
            get { return _B5; }
            set { _B5 = value; }
        }

        [XmlIgnore]
        public byte B6
        {
            get { return _B6; }
            set { _B6 = value; }
        }

        [XmlIgnore]
        public byte B7
        {
            get { return _B7; }
            set { _B7 = value; }
        }

        [XmlElement("Dlc")]
        public byte Dlc
        {
            get { return _Dlc; }
            set { _Dlc = value; }
        }

        [XmlElement("Period")]
        public int Period
        {
            get { return _Period; }
            set { _Period = value; }
        }

        /// <summary>
        /// Maps the B0 element to text. For 0x0A, Convert.ToString gives "a" and padding makes it
        /// "0a", so each byte is always written as two lowercase hex digits.
        /// </summary>
        [XmlElement("B0")]
        public string B0String
        {
            get
            {
                return Convert.ToString(B0, 16).PadLeft(2, '0');
            }
            set
            {
                // Parses base 16 in either case, so "0A" and "0a" both give 10. Text above ff
                // throws OverflowException and non-hex text throws FormatException, which stops
                // the read.
                B0 = Convert.ToByte(value, 16);
            }
        }

        /// <summary>
        /// B1String through B7String repeat the B0String conversion for their own slot and element
        /// name.
        /// </summary>
        [XmlElement("B1")]
        public string B1String
        {
            get
            {
                return Convert.ToString(B1, 16).PadLeft(2, '0');
            }
            set
            {
                B1 = Convert.ToByte(value, 16);
            }
        }

        [XmlElement("B2")]
        public string B2String
        {
            get
            {
                return Convert.ToString(B2, 16).PadLeft(2, '0');
            }
            set
            {
                B2 = Convert.ToByte(value, 16);
            }
        }

        [XmlElement("B3")]
        public string B3String
        {
            get
            {
                return Convert.ToString(B3, 16).PadLeft(2, '0');
            }
            set
            {
                B3 = Convert.ToByte(value, 16);
            }
        }

        [XmlElement("B4")]
        public string B4String
        {
            get
            {
                return Convert.ToString(B4, 16).PadLeft(2, '0');
            }
            set
            {
                B4 = Convert.ToByte(value, 16);
            }
        }

        [XmlElement("B5")]
        public string B5String
        {
            get
            {
                return Convert.ToString(B5, 16).PadLeft(2, '0');
            }
            set
            {
                B5 = Convert.ToByte(value, 16);
            }
        }

        [XmlElement("B6")]
        public string B6String
        {
            get
            {
                return Convert.ToString(B6, 16).PadLeft(2, '0');
            }
            set
            {
                B6 = Convert.ToByte(value, 16);
            }
        }

        [XmlElement("B7")]
        public string B7String
        {
            get
            {
                return Convert.ToString(B7, 16).PadLeft(2, '0');
            }
            set
            {
                B7 = Convert.ToByte(value, 16);
            }
        }
        #endregion


    }

    /// <summary>
    /// Groups five ByteInfo records. Each is null until assigned or read from XML, and a null one
    /// is left out when written. Element names differ from property names; for example, ByteInfo3E
    /// is stored as Maintain.
    /// </summary>
    public class TotalByteInfo
    {
        private ByteInfo _ByteInfo3E;
        private ByteInfo _ByteInfoDefaultMode;
        private ByteInfo _ByteInfoExMode;
        private ByteInfo _ByteInfoCodeMode;
        private ByteInfo _ByteInfoCodingMode;

        [XmlElement("Maintain")]
        public ByteInfo ByteInfo3E
        {
            get { return _ByteInfo3E; }
            set { _ByteInfo3E = value; }
        }

        [XmlElement("DefaultMode")]
        public ByteInfo ByteInfoDefaultMode
        {
            get { return _ByteInfoDefaultMode; }
            set { _ByteInfoDefaultMode = value; }
        }

        [XmlElement("ExMode")]
        public ByteInfo ByteInfoExMode
        {
            get { return _ByteInfoExMode; }
            set { _ByteInfoExMode = value; }
        }

        [XmlElement("CodeMode")]
        public ByteInfo ByteInfoCodeMode
        {
            get { return _ByteInfoCodeMode; }
            set { _ByteInfoCodeMode = value; }
        }

        [XmlElement("CodingMode")]
        public ByteInfo ByteInfoCodingMode
        {
            get { return _ByteInfoCodingMode; }
            set { _ByteInfoCodingMode = value; }
        }
    }


    /// <summary>
    /// Pairs one mode byte, written as two-digit hex through ModeString, with a list of address
    /// bytes.
    /// </summary>
    public class AddressMode
    {
        #region Field
        private byte _Mode;

        /// <summary>
        /// Not initialised, so Addresses is null until set. Each entry is written as its own
        /// Address element holding a decimal number, not hex.
        /// </summary>
        private List<byte> _Addresses;
        #endregion
        
        #region Property
        [XmlIgnore]
        public byte Mode
        {
            get { return _Mode; }
            set { _Mode = value; }
        }

        [XmlElement("Mode")]
        public string ModeString
        {
            // Same two-digit lowercase hex round trip as ByteInfo: Mode 5 is written as "05", and
            // "05" reads back as 5.
            get { return Convert.ToString(this.Mode, 16).PadLeft(2, '0'); }
            set { this.Mode = Convert.ToByte(value, 16); }
        }
        [XmlArray("Addresses")]
        [XmlArrayItem("Address")]
        public List<byte> Addresses
        {
            get { return _Addresses; }
            set { _Addresses = value; }
        }
        #endregion
    }

    /// <summary>
    /// A command byte written as two-digit hex under CommandID, paired with a Len byte written in
    /// decimal.
    /// </summary>
    public class CommandIDInfo
    {
        #region Field
        private byte _CommandID;
        private byte _CommandIDLen;  
        #endregion
        [XmlIgnore]
        public byte CommandID
        {
            get { return _CommandID; }
            set { _CommandID = value; }
        }
        [XmlElement("CommandID")]
        public string CommandIDStr
        {
            get
            {
                return Convert.ToString(this.CommandID, 16).PadLeft(2, '0');
            }
            set
            {
                this.CommandID = Convert.ToByte(value, 16);
            }
        }
        /// <summary>
        /// Has no hex companion, so the element holds a decimal value from 0 to 255. A value
        /// outside that range fails parsing.
        /// </summary>
        [XmlElement("Len")]
        public byte CommandIDLen
        {
            get { return _CommandIDLen; }
            set { _CommandIDLen = value; }
        }
    }

}
