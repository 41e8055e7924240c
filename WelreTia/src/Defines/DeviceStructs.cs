// The frame and device structures of the drivers, shared by both device layers: compiled into
// WelreTia and, with OBNEVAN defined, into ObneVan.
using System;
using System.Runtime.InteropServices;

#if OBNEVAN
namespace ObneVan.StructDefine
#else
namespace WelreTia.StructDefine
#endif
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
}
