/*
 * Defines the classes XmlSerializer maps to and from a VSpySetting XML document. Numeric
 * identifiers are kept as int or byte properties marked XmlIgnore. String proxy properties convert
 * them to and from hexadecimal text, so the XML holds hex while the code works with numbers.
 * Nested classes supply the ByteInfos block, the unlock entries and the frame headers.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using WelreTia.Setting;

namespace GarvoLor.ViewModel
{
    public class TotalByteInfo
    {
        /// <summary>
        /// Each property here is read and written under a different element name from its own;
        /// ByteInfo3E, for example, maps to Maintain.
        /// </summary>
        [XmlElement("Maintain")]
        public ByteInfo ByteInfo3E { get; set; }
        [XmlElement("NM")]
        public ByteInfo ByteInfoNM { get; set; }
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
        [XmlElement("Level")]
        public string LevelString 
        {
            get
            {
                // Pads to two lowercase hex digits: Level 10 becomes "a" and then "0a".
                return Convert.ToString(Level,16).PadLeft(2,'0');
            }
            set
            {
                // Parses base 16, so "0A" and "0a" both give 10. Text above ff throws
                // OverflowException, and non-hex text throws FormatException.
                Level = Convert.ToByte(value, 16);
            }
        }
    }
    public class FrameHead
    {
        [XmlElement("ID")]
        public string ID { get; set; }
    }

    [XmlRoot("VSpySetting")]
    public class VSpySetting
    {
        /// <summary>
        /// XmlSerializer calls this constructor before reading, so these values remain for any
        /// element missing from the file. LinProtocol and the lists are not set here and stay null
        /// when absent.
        /// </summary>
        public VSpySetting()
        {
            this.PhyId = 0;
            this.FuncId = 0;
            this.RxId = 0;
            this.NmId = 0;
            this.DiagnoseB0 = 0;
            this.ProjectName = "DEFAULT";
            // Setting each proxy to "0" also sets its numeric property to 0 again through the hex
            // setter.
            this.PhyIdString = "0";
            this.FuncIdString = "0";
            this.RxIdString = "0";
            this.NmIdString = "0";
            this.DiagnoseB0String = "0";
            this.DiagnoseSpecialFlag = false;

            this.SbatDID = "01 F4";
        }
        [XmlIgnore]
        public int PhyId { get; set; }
        [XmlIgnore]
        public int FuncId { get; set; }
        [XmlIgnore]
        public int RxId { get; set; }
        [XmlIgnore]
        public int NmId { get; set; }
        [XmlIgnore]
        public byte DiagnoseB0 { get; set; }
        [XmlElement("ProjectName")]
        public string ProjectName { get; set; }
        [XmlElement("LinProtocol")]
        public string LinProtocol { get; set; }
        [XmlElement("PhyId")]
        public string PhyIdString
        {
            get
            {
                // Writes unpadded lowercase hex: PhyId 2015 becomes "7df". A negative value is
                // written in its eight-digit two's-complement form and reads back unchanged.
                return Convert.ToString(PhyId, 16);
            }
            set
            {
                // Convert.ToInt32 with base 16 also accepts a leading 0x, so "0x7DF" and "7df"
                // both give 2015.
                PhyId = Convert.ToInt32(value, 16);
            }
        }
        [XmlElement("FuncId")]
        public string FuncIdString
        {
            get
            {
                return Convert.ToString(FuncId, 16);
            }
            set
            {
                FuncId = Convert.ToInt32(value, 16);
            }
        }
        [XmlElement("RxId")]
        public string RxIdString
        {
            get
            {
                return Convert.ToString(RxId, 16);
            }
            set
            {
                RxId = Convert.ToInt32(value, 16);
            }
        }
        [XmlElement("NmId")]
        public string NmIdString
        {
            get
            {
                return Convert.ToString(NmId, 16);
            }
            set
            {
                NmId = Convert.ToInt32(value, 16);
            }
        }
        [XmlElement("DiagnoseSpecialFlag")]
        public bool DiagnoseSpecialFlag { get; set; }
        [XmlElement("DiagnoseB0")]
        public string DiagnoseB0String
        {
            get
            {
                return Convert.ToString(DiagnoseB0, 16);
            }
            set
            {
                DiagnoseB0 = Convert.ToByte(value, 16);
            }
        }
        [XmlElement("SBAT_DID")]
        public string SbatDID { get; set; }
        [XmlElement("ByteInfos")]
        public TotalByteInfo ByteInfos { get; set; }
        [XmlArray("UnlockInfos")]
        [XmlArrayItem("UnlockInfo")]
        public List<UnlockInfo> UnlockInfos { get; set; }
        [XmlArray("FlashWays")]
        [XmlArrayItem("FlashWay")]
        public List<string> FlashWays { get; set; }
        /// <summary>
        /// This property has no XML attributes, so it is serialized under its own property name
        /// with one FrameHead element per item.
        /// </summary>
        public List<FrameHead> SlaverHeaderOnly { get; set; }
    }
}
