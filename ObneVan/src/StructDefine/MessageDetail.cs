/*
 * Turns one captured bus frame (icsSpyMessage) into a record for display. The constructor copies
 * the first eight data bytes into B1–B8, puts any further CAN FD bytes in ExtraByte, and expands
 * every copied byte into BitArray, most significant bit first. It then sets flags from the status
 * bitfields, formats the identifier, a clock string and a hex DataBytes string. Next it decodes
 * signals by matching ID against the DBC or LDF message lists held by NeoDeviceManager.instance,
 * adding one DetailS line per signal. BitArray must be filled before decoding because signal
 * extraction indexes into it. The equality operators compare identifier, length and payload only.
 * GetDataChange compares two records to build coloured text runs.
 */
using FendarenCommon;
using LanviNo.Classes;
using ObneVan.FendarenSDK;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Serialization;
using System.Windows.Media;
using ObneVan.EnumDefine;
using WpfClassLibrary.DataModel;
using DbcMessage = WpfClassLibrary.DataModel.OldDbcMessage;
using LdfMessage = WelreTia.LdfMessage;

namespace ObneVan.StructDefine
{
    /// <summary>
    /// All state sits in private fields behind plain get/set properties with no change
    /// notification; the parameterless constructor leaves every field at its default, so BitArray,
    /// DetailS and ExtraByte are null until the message constructor runs.
    /// </summary>
    public class MessageDetail
    {
        private List<String> _DetailS;
        /// <summary>
        /// One entry per data bit, eight per byte in byte order, each byte most significant bit
        /// first: index 0 is bit 7 of B1, index 7 is bit 0 of B1, index 8 is bit 7 of B2.
        /// </summary>
        private ObservableCollection<bool> _BitArray;
        private int _Count;
        private int _CountS;
        private double _AbsTime;
        private String _RelTimeS;
        private double _RelTime;
        /// <summary>
        /// Status and Status2 hold the raw status bitfields of the frame; the constructor reads
        /// bits 0–2 of Status, and GetDataChange reads further bits of both to name LIN errors.
        /// </summary>
        private int _Status;
        private int _Status2;
        private bool _ErrorFlag;
        private bool _TxFlag;
        private eNetWorkID _Network;
        private int _ID;
        private String _ArbId;
        private bool _XtdFlag;
        private byte _B1;
        private byte _B2;
        private byte _B3;
        private byte _B4;
        private byte _B5;
        private byte _B6;
        private byte _B7;
        private byte _B8;
        private int _Len;
        /// <summary>
        /// Filled only for CAN FD frames read through the extra-data pointer with more than eight
        /// bytes, holding bytes 9 onward; in every other path it stays null.
        /// </summary>
        private byte[] _ExtraByte;
        private int _ChangeCnt;
        private String _DataBytes;
        private String _TimeStamp;
        private String _TimeStamp2;
        private String _RtcTime;
        private ObservableCollection<RichTextStyle> _RichDataBytes;

        public List<String> DetailS { get { return _DetailS; } set { _DetailS = value; } }//解码信息，用于在Trace界面显示;Decoding information for display in the Trace interface.
        public ObservableCollection<bool> BitArray { get { return _BitArray; } set { _BitArray = value; } }
        public int Count { get { return _Count; } set { _Count = value; } }
        public int CountS { get { return _CountS; } set { _CountS = value; } }
        public double AbsTime { get { return _AbsTime; } set { _AbsTime = value; } }// 20240305 ABSolute time of messages
        public String RelTimeS { get { return _RelTimeS; } set { _RelTimeS = value; } }
        public double RelTime { get { return _RelTime; } set { _RelTime = value; } }// 20240305 RELative time of messages
        public int Status { get { return _Status; } set { _Status = value; } }
        public int Status2 { get { return _Status2; } set { _Status2 = value; } }
        public bool ErrorFlag { get { return _ErrorFlag; } set { _ErrorFlag = value; } }
        public bool TxFlag { get { return _TxFlag; } set { _TxFlag = value; } }
        public eNetWorkID Network { get { return _Network; } set { _Network = value; } }
        public int ID { get { return _ID; } set { _ID = value; } }//报文ID;Message ID
        public String ArbId { get { return _ArbId; } set { _ArbId = value; } }//报文标识符;Message Identifier
        public bool XtdFlag { get { return _XtdFlag; } set { _XtdFlag = value; } }//XTD报文标志

        // 20240305 BYTE1~8
        public byte B1 { get { return _B1; } set { _B1 = value; } }
        public byte B2 { get { return _B2; } set { _B2 = value; } }//报文第2个字节数据;2nd data byte of message
        public byte B3 { get { return _B3; } set { _B3 = value; } }
        public byte B4 { get { return _B4; } set { _B4 = value; } }
        public byte B5 { get { return _B5; } set { _B5 = value; } }
        public byte B6 { get { return _B6; } set { _B6 = value; } }
        public byte B7 { get { return _B7; } set { _B7 = value; } }
        public byte B8 { get { return _B8; } set { _B8 = value; } }//报文第8个字节数据;8th data byte of message
        public int Len { get { return _Len; } set { _Len = value; } }//报文数据长度;Message Data length
        public byte[] ExtraByte { get { return _ExtraByte; } set { _ExtraByte = value; } }
        public int ChangeCnt { get { return _ChangeCnt; } set { _ChangeCnt = value; } }
        public String DataBytes { get { return _DataBytes; } set { _DataBytes = value; } }// 20240305 报文中的所有数据字节;All data bytes in the message
        public String TimeStamp { get { return _TimeStamp; } set { _TimeStamp = value; } }//时间戳;Time stamp
        public String TimeStamp2 { get { return _TimeStamp2; } set { _TimeStamp2 = value; } }
        public String RtcTime { get { return _RtcTime; } set { _RtcTime = value; } }//PC时钟;PC Clock
        public ObservableCollection<RichTextStyle> RichDataBytes { get { return _RichDataBytes; } set { _RichDataBytes = value; } }
        public MessageDetail()
        {
        }
        // 20240305 Convert hexadecimal data into binary data storage.
        private void byte2bit(byte b)
        {
            // Walks the mask from 0x80 down to 0x01, so 0xA0 appends true, false, true, false,
            // false, false, false, false.
            for (int i = 0, mask = 128; i < 8; i++)
            {
                _BitArray.Add((b & mask) == 0 ? false : true);
                mask >>= 1;
            }
        }
        // 当header消息为CAN错误帧时，根据status1和status2判断错误类型;Determine the type of error based on status1 and status2 when the header message is a CAN error frame
        private string GetErrorStatus(int status1, int status2)
        {
            // Collects the enum member names whose bits are set: names from status1 each end in a
            // comma, names from status2 each end in a period; no set bits gives an empty string.
            String a = "";
            foreach (eDATA_STATUS_BITFIELD_1 item in Enum.GetValues(typeof(eDATA_STATUS_BITFIELD_1)))
            {
                if ((status1 & (uint)item) != 0) a += item.ToString() + ",";
            }

            foreach (eDATA_STATUS_BITFIELD_2 item in Enum.GetValues(typeof(eDATA_STATUS_BITFIELD_2)))
            {
                if ((status2 & (uint)item) != 0) a += item.ToString() + ".";
            }
            return a;
        }
        /// <summary>
        /// Add some extra convenient instance variables. 
        /// </summary>
        /// <param name="Msg"></param>
        public MessageDetail(icsSpyMessage Msg, double TimeStamp)
        {
            // ID keeps the raw number for DBC/LDF lookup, while ArbId is uppercase hex without
            // prefix, e.g. 0x1A3 becomes "1A3".
            ID = Msg.ArbIDOrHeader;
            ArbId = Convert.ToString(Msg.ArbIDOrHeader, 16).ToUpper();
            CountS = 0;
            Len = Msg.NumberBytesData;
            // Created before the protocol switch because every byte2bit call appends to it.
            BitArray = new ObservableCollection<bool>();
            //20240305 Read all data into the memory below based on the protocol type
            switch (Msg.Protocol)
            {
                // LIN and plain CAN always take all eight inline data fields whatever Len is, so
                // BitArray gets 64 entries here.
                case (byte)SPY_PROTOCOL.SPY_PROTOCOL_LIN:
                    B1 = Msg.Data1;
                    byte2bit(B1);//0000 0000
                    B2 = Msg.Data2;
                    B3 = Msg.Data3;
                    B4 = Msg.Data4;
                    B5 = Msg.Data5;
                    B6 = Msg.Data6;
                    B7 = Msg.Data7;
                    B8 = Msg.Data8;
                    byte2bit(B2);
                    byte2bit(B3);
                    byte2bit(B4);
                    byte2bit(B5);
                    byte2bit(B6);
                    byte2bit(B7);
                    byte2bit(B8);
                    break;
                case (byte)SPY_PROTOCOL.SPY_PROTOCOL_CAN:
                    B1 = Msg.Data1;
                    byte2bit(B1);//0000 0000
                    B2 = Msg.Data2;
                    B3 = Msg.Data3;
                    B4 = Msg.Data4;
                    B5 = Msg.Data5;
                    B6 = Msg.Data6;
                    B7 = Msg.Data7;
                    B8 = Msg.Data8;
                    byte2bit(B2);
                    byte2bit(B3);
                    byte2bit(B4);
                    byte2bit(B5);
                    byte2bit(B6);
                    byte2bit(B7);
                    byte2bit(B8);
                    break;
                case (byte)SPY_PROTOCOL.SPY_PROTOCOL_CANFD:
                    // A CAN FD frame carries its payload either inline in Data1–Data8 or, when
                    // ExtraDataPtrEnabled is nonzero, in unmanaged memory at iExtraDataPtr.
                    if (Msg.ExtraDataPtrEnabled == 0)
                    {
                        B1 = Msg.Data1;
                        byte2bit(B1);//0000 0000
                        B2 = Msg.Data2;
                        B3 = Msg.Data3;
                        B4 = Msg.Data4;
                        B5 = Msg.Data5;
                        B6 = Msg.Data6;
                        B7 = Msg.Data7;
                        B8 = Msg.Data8;
                        byte2bit(B2);
                        byte2bit(B3);
                        byte2bit(B4);
                        byte2bit(B5);
                        byte2bit(B6);
                        byte2bit(B7);
                        byte2bit(B8);
                    }
                    else
                    {
                        byte[] arr = new byte[Msg.NumberBytesData];
                        // Copies NumberBytesData bytes from the unmanaged buffer into arr; the arr
                        // indexing that follows works on this managed copy.
                        Marshal.Copy(Msg.iExtraDataPtr, arr, 0, (int)Msg.NumberBytesData);
                        if (Msg.NumberBytesData <= 8)
                        {
                            // With fewer than eight copied bytes, the first index past the end
                            // throws and the catch ends the assignments, so the remaining B fields
                            // keep their default of zero; all eight bytes still go into BitArray.
                            try
                            {
                                B1 = arr[0];
                                B2 = arr[1];
                                B3 = arr[2];
                                B4 = arr[3];
                                B5 = arr[4];
                                B6 = arr[5];
                                B7 = arr[6];
                                B8 = arr[7];
                            }
                            catch
                            {
                            }
                            byte2bit(B1);//0000 0000
                            byte2bit(B2);
                            byte2bit(B3);
                            byte2bit(B4);
                            byte2bit(B5);
                            byte2bit(B6);
                            byte2bit(B7);
                            byte2bit(B8);
                        }
                        else
                        {
                            B1 = arr[0];
                            B2 = arr[1];
                            B3 = arr[2];
                            B4 = arr[3];
                            B5 = arr[4];
                            B6 = arr[5];
                            B7 = arr[6];
                            B8 = arr[7];
                            // For a 64-byte frame ExtraByte gets 56 entries, arr[8] to arr[63],
                            // and BitArray ends with 512 entries.
                            ExtraByte = new byte[Msg.NumberBytesData - 8];
                            for (int i = 0; i < Msg.NumberBytesData - 8; ++i)
                            {
                                ExtraByte[i] = arr[i + 8];
                            }
                            byte2bit(B1);//0000 0000
                            byte2bit(B2);
                            byte2bit(B3);
                            byte2bit(B4);
                            byte2bit(B5);
                            byte2bit(B6);
                            byte2bit(B7);
                            byte2bit(B8);
                            for (int i = 0; i < Msg.NumberBytesData - 8; ++i)
                            {
                                byte2bit(ExtraByte[i]);
                            }
                        }
                    }
                    break;
            }
            // TimeStamp here is the double parameter, which hides the string property of the same
            // name; the string TimeStamp property is not set by this constructor.
            AbsTime = TimeStamp;
            Network = (eNetWorkID)Msg.NetworkID;

            // The relative time is set to "0ms" here and CountS to 0 above; this class does not
            // update either afterwards.
            RelTimeS = "0ms";

            Status = Msg.StatusBitField;
            Status2 = Msg.StatusBitField2;
            //Error Frame...
            if ((Status & 0x1) != 0)
            {
                // Bit 0 (0x1) of Status marks an error frame; failing that, a frame on a network
                // whose enum name contains "LIN" with zero data bytes is also treated as an error.
                this.ErrorFlag = true;
            }
            // 20241002 lin
            else if (Network.ToString().Contains("LIN"))
            {
                if (Len == 0) ErrorFlag = true;
            }
            //TX Frame
            if ((Status & 0x2) != 0)
            {
                // Bit 1 (0x2) of Status; like the other flags it is only ever set here, starting
                // from false on a new instance.
                TxFlag = true;//是否tx帧;Is Tx frame.
            }
            //Xtd Frame
            if ((Status & 0x4) != 0)
            {
                // Bit 2 (0x4) of Status.
                this.XtdFlag = true;//是否XTD帧;Is Xtd frame.
            }
            DateTime date2 = DateTime.Now;
            // Shifts the current time by Msg.TimeSystem minus Environment.TickCount milliseconds,
            // so a TimeSystem 50 ms below the tick count yields a time 50 ms in the past.
            date2 = date2.AddMilliseconds(-Environment.TickCount + Msg.TimeSystem);
            RtcTime = date2.ToString("yyyy-MM-dd HH:mm:ss.ffff");

            // 20250225 lin
            if (Network.ToString().Contains("LIN"))
            {
                // Masking happens before the DBC/LDF lookup below, so LIN frames are matched on
                // the low six bits only. For header 0xC1, ID becomes 0x01 and ArbId becomes
                // "1(0xC1)".
                ID &= 0x3f;
                ArbId = Convert.ToString(Msg.ArbIDOrHeader & 0x3f, 16).ToUpper() + "(0x" + Convert.ToString(Msg.ArbIDOrHeader, 16).ToUpper() + ")";
            }
             
            // 20240305 将报文中包含的数据，格式转化为string类型，便于在控件上显示数据;Convert the data contained in the message to string type for easy display on control
            if (Network.ToString().StartsWith("CAN") || Network.ToString().StartsWith("LIN"))// 20250225 lin
            {
                // For networks whose enum name starts with CAN or LIN, the tick-based time
                // computed above is replaced by the plain current time.
                date2 = DateTime.Now;
                RtcTime = date2.ToString("yyyy-MM-dd HH:mm:ss.ffff");
            }
            DataBytes = "";
            // Each byte becomes two uppercase hex digits plus a space, and only the first Len
            // bytes are written; Len 3 with data 01, AB, 0F gives "01 AB 0F " with a trailing
            // space.
            StringBuilder stringBuilder = new StringBuilder();
            switch (Msg.Protocol)
            {
                case (byte)SPY_PROTOCOL.SPY_PROTOCOL_CAN:
                    // CAN and LIN read the raw inline fields, which hold the same values as B1–B8
                    // for these protocols.
                    if (Len > 0) stringBuilder.Append(Msg.Data1.ToString("X2") + " ");
                    if (Len > 1) stringBuilder.Append(Msg.Data2.ToString("X2") + " ");
                    if (Len > 2) stringBuilder.Append(Msg.Data3.ToString("X2") + " ");
                    if (Len > 3) stringBuilder.Append(Msg.Data4.ToString("X2") + " ");
                    if (Len > 4) stringBuilder.Append(Msg.Data5.ToString("X2") + " ");
                    if (Len > 5) stringBuilder.Append(Msg.Data6.ToString("X2") + " ");
                    if (Len > 6) stringBuilder.Append(Msg.Data7.ToString("X2") + " ");
                    if (Len > 7) stringBuilder.Append(Msg.Data8.ToString("X2") + " ");
                    break;
                case (byte)SPY_PROTOCOL.SPY_PROTOCOL_CANFD:
                    // CAN FD reads B1–B8 instead because, in the pointer case, the bytes only
                    // exist in those fields and ExtraByte.
                    if (Len > 0) stringBuilder.Append(B1.ToString("X2") + " ");
                    if (Len > 1) stringBuilder.Append(B2.ToString("X2") + " ");
                    if (Len > 2) stringBuilder.Append(B3.ToString("X2") + " ");
                    if (Len > 3) stringBuilder.Append(B4.ToString("X2") + " ");
                    if (Len > 4) stringBuilder.Append(B5.ToString("X2") + " ");
                    if (Len > 5) stringBuilder.Append(B6.ToString("X2") + " ");
                    if (Len > 6) stringBuilder.Append(B7.ToString("X2") + " ");
                    if (Len > 7) stringBuilder.Append(B8.ToString("X2") + " ");
                    // Bytes past the eighth come from ExtraByte, whose length was built from the
                    // same NumberBytesData as Len.
                    if (Len > 8) for (int i = 0; i < Len - 8; i++) stringBuilder.Append(ExtraByte[i].ToString("X2") + " ");
                    break;
                case (byte)SPY_PROTOCOL.SPY_PROTOCOL_LIN:
                    if (Len > 0) stringBuilder.Append(Msg.Data1.ToString("X2") + " ");
                    if (Len > 1) stringBuilder.Append(Msg.Data2.ToString("X2") + " ");
                    if (Len > 2) stringBuilder.Append(Msg.Data3.ToString("X2") + " ");
                    if (Len > 3) stringBuilder.Append(Msg.Data4.ToString("X2") + " ");
                    if (Len > 4) stringBuilder.Append(Msg.Data5.ToString("X2") + " ");
                    if (Len > 5) stringBuilder.Append(Msg.Data6.ToString("X2") + " ");
                    if (Len > 6) stringBuilder.Append(Msg.Data7.ToString("X2") + " ");
                    if (Len > 7) stringBuilder.Append(Msg.Data8.ToString("X2") + " ");
                    break;
            }
            DataBytes = stringBuilder.ToString();
            // A new empty list is assigned even when no signal definition matches, so DetailS is
            // never null after this constructor.
            DetailS = new List<string>();

            //              CAN ADAS分析
            if (Network.ToString().Contains("CAN"))
            {
                // Only the first DBC entry whose MessageId equals ID is decoded; the break after
                // its signals stops the search.
                foreach (DbcMessage DbcMsg in NeoDeviceManager.instance.MessagesDbcList)
                {
                    if (DbcMsg.MessageId == ID)
                    {
                        List<string> SignalKeys = DbcMsg.SignalGroup.Keys.ToList();
                        foreach (String key in SignalKeys)
                        {
                            String sigKey = key;
                            long normalValue = 0;
                            int bitWise = 0;
                            string description = "Unknown";
                            DbcSignal sig = DbcMsg.SignalGroup[sigKey];

                            // ByteOrderFlag true is the Motorola layout. The loop walks BitArray
                            // indexes from StartBit+SignalSize-1 down to StartBit, with the
                            // highest index as the least significant bit. StartBit 4, size 4 reads
                            // indexes 7,6,5,4 with weights 1,2,4,8, which is the low nibble of B1.
                            if (sig.ByteOrderFlag)//高位在前,Most Significant bit first     Motorola
                            {
                                bitWise = 0;
                                // Because the walk starts at the highest index, a signal reaching
                                // past the end of BitArray fails the bound on its first step and
                                // decodes as 0.
                                for (int index = sig.StartBit + sig.SignalSize - 1; (index >= sig.StartBit) && (index < BitArray.Count); index--)
                                {
                                    normalValue += Convert.ToInt64(BitArray[index]) << bitWise;
                                    ++bitWise;
                                }
                            }
                            else//低位在前,Least Significant bit first       Intel
                            {
                                // Intel layout: starting at StartBit, each step moves to the next
                                // more significant bit by decrementing the index. At an index
                                // divisible by 8, which is the top bit of a byte, it jumps 15 to
                                // the bottom bit of the next byte. StartBit 7, size 12 reads
                                // indexes 7..0 then 15..12, giving B1 | (B2 & 0x0F) << 8.
                                for (int bit = 0, index = sig.StartBit; (bit < sig.SignalSize) && (index < BitArray.Count); bit++)
                                {
                                    normalValue += Convert.ToInt64(BitArray[index]) << bit;
                                    if (index % 8 == 0) index += 15;
                                    else index--;
                                }
                            }

                            // If the signal has a value table, the description is the text of the
                            // entry equal to the raw value, or stays "Unknown" when none matches.
                            // Without a table, it is built from Offset, the raw value times
                            // Factor, and Unit.
                            if (sig.ValueItems.Count > 0)
                            {
                                foreach (DbcSignalValueItem item in sig.ValueItems)
                                {
                                    if ((long)item.Value == normalValue) { description = item.Description; break; }
                                }
                            }
                            else description = sig.Offset + normalValue * sig.Factor + " " + sig.Unit;

                            // Each line has the form name^description^[raw] ending in a newline,
                            // e.g. "Speed^12 km/h^[120]\n" for a factor of 0.1.
                            DetailS.Add(String.Format("{0}^{1}^[{2}]\n", sigKey, description, normalValue));
                        }
                        break;
                    }
                }
            }
            //                   LDF 20241002 LIN ADAS分析
            else if (Network.ToString().Contains("LIN"))
            {
                // Same extraction as the CAN branch, driven by the LDF list; ID has already been
                // reduced to six bits above, and LDF signals use the same DbcSignal type.
                foreach (LdfMessage LdfMsg in NeoDeviceManager.instance.MessagesLdfList)
                {
                    if (LdfMsg.MessageId == ID)
                    {
                        List<string> SignalKeys = LdfMsg.SignalGroup.Keys.ToList();
                        foreach (String key in SignalKeys)
                        {
                            String sigKey = key;
                            long normalValue = 0;
                            int bitWise = 0;
                            string description = "Unknown";
                            DbcSignal sig = LdfMsg.SignalGroup[sigKey];

                            if (sig.ByteOrderFlag)//高位在前,Most Significant bit first     Motorola
                            {
                                bitWise = 0;
                                for (int index = sig.StartBit + sig.SignalSize - 1; (index >= sig.StartBit) && (index < BitArray.Count); index--)
                                {
                                    normalValue += Convert.ToInt64(BitArray[index]) << bitWise;
                                    ++bitWise;
                                }
                            }
                            else//低位在前,Least Significant bit first       Intel
                            {
                                for (int bit = 0, index = sig.StartBit; (bit < sig.SignalSize) && (index < BitArray.Count); bit++)
                                {
                                    normalValue += Convert.ToInt64(BitArray[index]) << bit;
                                    if (index % 8 == 0) index += 15;
                                    else index--;
                                }
                            }

                            if (sig.ValueItems.Count > 0)
                            {
                                foreach (DbcSignalValueItem item in sig.ValueItems)
                                {
                                    if ((long)item.Value == normalValue) { description = item.Description; break; }
                                }
                            }
                            else description = sig.Offset + normalValue * sig.Factor + " " + sig.Unit;

                            DetailS.Add(String.Format("{0}^{1}^[{2}]\n", sigKey, description, normalValue));
                        }
                        break;
                    }
                }
            }
        }
        //20240305 compare Array
        static bool compareArray(byte[] a, byte[] b)
        {
            // Two null arrays count as equal, so frames that never got ExtraByte compare equal on
            // that part; otherwise lengths and every element must match.
            if (a == null && b == null) return true;
            if (a == null || b == null) return false;
            if (a.Length != b.Length) return false;
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i]) return false;
            }
            return true;
        }

        // 20240305 类型MessageDetail的实例a和类型为MessageDetail的实例b进行对比。如果不等，则返回false；存在不满足对比的，则直接返回false；
        //          If MessageDetail类型的实例a和MessageDetail类型的实例b进行对比的情况下都满足，则返回的结果为true
        public static bool operator ==(MessageDetail lhs, MessageDetail rhs)
        {
            // Only ArbId, Len, the eight B fields and ExtraByte content take part; times, flags,
            // status and network are ignored. For LIN, ArbId includes the full header in brackets,
            // so two frames must share the whole header to be equal.
            return lhs.ArbId == rhs.ArbId && lhs.Len == rhs.Len && lhs.B1 == rhs.B1 && lhs.B2 == rhs.B2 && lhs.B3 == rhs.B3 && lhs.B4 == rhs.B4 && lhs.B5 == rhs.B5 && lhs.B6 == rhs.B6 && lhs.B7 == rhs.B7 && lhs.B8 == rhs.B8 && compareArray(lhs.ExtraByte, rhs.ExtraByte);
        }
        public static bool operator !=(MessageDetail lhs, MessageDetail rhs)
        {
            return !(lhs == rhs);
        }

        // 20240305 报文刷新显示时，判断数据是否有不一样的字节，不一样的字节以灰色背景显示；LIN错误帧显示错误类型
        public static ObservableCollection<RichTextStyle> GetDataChange(MessageDetail md_old, MessageDetail md_new)
        {
            // Returns text runs that together show the new frame's data; runs with a grey
            // background mark bytes that differ from the old frame.
            ObservableCollection<RichTextStyle> rslt = new ObservableCollection<RichTextStyle>();
            RichTextStyle rts;

            // Error frames on LIN networks show a single red error name instead of data; the
            // checks run in the listed order and only the first matching one is reported. md_old
            // is not read on this path.
            if (md_new.ErrorFlag && md_new.Network.ToString().Contains("LIN"))
            {
                if ((md_new.Status2 & 0x20000) == 0x20000) { rts = new RichTextStyle("Framing error"); rts.Foreground = Brushes.Red; rslt.Add(rts);}// 20250101 LIN framing error
                else if ((md_new.Status & 0x2000) == 0x2000) { rts = new RichTextStyle("CRC error"); rts.Foreground = Brushes.Red; rslt.Add(rts); }// 20250101 LIN CRC error
                else if ((md_new.Status2 & 0x400000) == 0x400000) { rts = new RichTextStyle("Break too short"); rts.Foreground = Brushes.Red; rslt.Add(rts); }// 20250101 LIN break too short
                else if ((md_new.Status & 0x100000) == 0x100000) { rts = new RichTextStyle("Overrun error"); rts.Foreground = Brushes.Red; rslt.Add(rts); }// 20250101 LIN overrun error
                else if ((md_new.Status & 0x100) == 0x100) { rts = new RichTextStyle("Noise detected flag"); rts.Foreground = Brushes.Red; rslt.Add(rts); }// 20250101 LIN noise detected flag
                else if (md_new.Len == 0) { rts = new RichTextStyle("No slave data"); rts.Foreground = Brushes.Red; rslt.Add(rts); }// 20250101 LIN no slave response
                else { rts = new RichTextStyle("Undefined error"); rts.Foreground = Brushes.Red; rslt.Add(rts); }// 20250101 LIN undefined error
            }
            else if (md_old.Len != md_new.Len)
            {
                // When the lengths differ, no byte-by-byte comparison is made and the whole
                // DataBytes string becomes one grey run.
                rts = new RichTextStyle(md_new.DataBytes);
                rts.Background = Brushes.LightGray;
                rslt.Add(rts);
            }
            else
            {

                // Any exception inside the loop, such as a null ExtraByte when Len exceeds 8, is
                // swallowed, and the runs built so far are returned.
                try
                {
                    // Len is equal for both frames here, so one index serves both; old "01 02" and
                    // new "01 03" give a plain "01 " run and a grey "03 " run.
                    for (int i = 0; i < md_old.Len; i++)
                    {
                        byte old_data, new_data;
                        if (i < 8)
                        {
                            // The first eight bytes are fetched by building the property names
                            // "B1" to "B8" and reading them through reflection, so those property
                            // names must stay as they are.
                            old_data = (byte)md_old.GetType().GetProperty("B" + (i + 1)).GetValue(md_old, null);
                            new_data = (byte)md_new.GetType().GetProperty("B" + (i + 1)).GetValue(md_new, null);
                        }
                        else
                        {
                            // Byte 9 onward comes from ExtraByte at offset i-8.
                            old_data = md_old.ExtraByte[i - 8];
                            new_data = md_new.ExtraByte[i - 8];
                        }
                        if (old_data != new_data)
                        {
                            rts = new RichTextStyle(new_data.ToString("X2") + " ");
                            rts.Background = Brushes.LightGray;
                            rslt.Add(rts);
                        }
                        else
                        {
                            rts = new RichTextStyle(new_data.ToString("X2") + " ");
                            rslt.Add(rts);
                        }
                    }
                }
                catch { }
            }
            // An empty collection results only when the frames have equal zero length and the new
            // frame is not a LIN error.
            return rslt;
        }
    }
}
