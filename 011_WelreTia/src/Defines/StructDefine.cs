using System;
using System.Runtime.InteropServices;
using WelreTia.EnumDefine;

namespace WelreTia.StructDefine
{
    /// <summary>
    /// One device as the drivers report it; passed by ref to icsneo40.dll, so the field order is
    /// fixed.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NeoDevice
    {
        public int DeviceType;
        public int Handle;
        public int NumberOfClients;
        public int SerialNumber;
        public int MaxAllowedClients;
    }

    /// <summary>
    /// One bus frame as the drivers send and receive it. Up to 8 data bytes sit in Data1..Data8;
    /// longer CAN FD payloads are at iExtraDataPtr when ExtraDataPtrEnabled is 1.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct icsSpyMessage
    {
        public int StatusBitField;
        public int StatusBitField2;
        public int TimeHardware;
        public int TimeHardware2;
        public int TimeSystem;
        public uint TimeSystem2;
        public byte TimeStampHardwareID;
        public byte TimeStampSystemID;
        public byte NetworkID;
        public byte NodeID;
        public byte Protocol;
        public byte MessagePieceID;
        public byte ExtraDataPtrEnabled;
        public byte NumberBytesHeader;
        public byte NumberBytesData;
        public short DescriptionID;
        public int ArbIDOrHeader;
        public byte Data1;
        public byte Data2;
        public byte Data3;
        public byte Data4;
        public byte Data5;
        public byte Data6;
        public byte Data7;
        public byte Data8;
        public int StatusBitField3;
        public int StatusBitField4;
        public IntPtr iExtraDataPtr;
        public byte MiscData;
    }

    /// <summary>
    /// The frame layout with a three-byte header instead of the arbitration id.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct icsSpyMessageJ1850
    {
        public int StatusBitField;
        public int StatusBitField2;
        public int TimeHardware;
        public int TimeHardware2;
        public int TimeSystem;
        public int TimeSystem2;
        public byte TimeStampHardwareID;
        public byte TimeStampSystemID;
        public byte NetworkID;
        public byte NodeID;
        public byte Protocol;
        public byte MessagePieceID;
        public byte ExtraDataPtrEnabled;
        public byte NumberBytesHeader;
        public byte NumberBytesData;
        public short DescriptionID;
        public byte Header1;
        public byte Header2;
        public byte Header3;
        public byte Data1;
        public byte Data2;
        public byte Data3;
        public byte Data4;
        public byte Data5;
        public byte Data6;
        public byte Data7;
        public byte Data8;
        public int StatusBitField3;
        public int StatusBitField4;
        public IntPtr iExtraDataPtr;
        public byte MiscData;
    }

    /// <summary>
    /// Settings blocks of the vendor devices; the tool only passes them on.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SFireSettings
    {
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SVCAN3Settings
    {
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SVCAN412Settings
    {
    }

    /// <summary>
    /// Settings of a VC02A.
    /// </summary>
    public class CAEAVC02ASettings
    {
    }

    /// <summary>
    /// One received frame as the message views and the script API read it.
    /// </summary>
    public class MessageDetail
    {
        public MessageDetail()
        {
        }

        public MessageDetail(icsSpyMessage msg, double timeStamp)
        {
            Network = (eNetWorkID)msg.NetworkID;
            TimeStamp = timeStamp;
            ArbId = Convert.ToString(msg.ArbIDOrHeader, 16).ToUpper();
            byte id = (byte)(msg.ArbIDOrHeader & 0x3F);
            // The LIN protected id: parity bits 6 (even over bits 0,1,2,4) and 7 (odd over 1,3,4,5).
            int p0 = (id ^ id >> 1 ^ id >> 2 ^ id >> 4) & 1;
            int p1 = ~(id >> 1 ^ id >> 3 ^ id >> 4 ^ id >> 5) & 1;
            Npid = (id | p0 << 6 | p1 << 7).ToString("X2");
            byte[] data = new byte[msg.NumberBytesData];
            if (msg.ExtraDataPtrEnabled == 1)
            {
                Marshal.Copy(msg.iExtraDataPtr, data, 0, data.Length);
            }
            else
            {
                byte[] fields = { msg.Data1, msg.Data2, msg.Data3, msg.Data4, msg.Data5, msg.Data6, msg.Data7, msg.Data8 };
                Array.Copy(fields, data, Math.Min(data.Length, 8));
            }
            DataBytes = BitConverter.ToString(data).Replace("-", " ");
        }

        public eNetWorkID Network { get; set; }

        /// <summary>
        /// Seconds, as the driver stamps the frame.
        /// </summary>
        public double TimeStamp { get; set; }

        /// <summary>
        /// Hex without prefix, e.g. "7E8".
        /// </summary>
        public string ArbId { get; set; }

        /// <summary>
        /// The LIN protected id in hex, e.g. "7D" for frame 0x3D.
        /// </summary>
        public string Npid { get; set; }

        /// <summary>
        /// The data bytes in hex, separated by spaces, e.g. "02 50 03".
        /// </summary>
        public string DataBytes { get; set; }

        public MessageDetail DeepCopy()
        {
            return (MessageDetail)MemberwiseClone();
        }
    }
}
