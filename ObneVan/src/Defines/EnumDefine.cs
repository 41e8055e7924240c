using System;

namespace ObneVan.EnumDefine
{
    /// <summary>
    /// NeoDevice.DeviceType of the drivers IcsNeo routes to; 0 (no device opened) goes to
    /// icsneo40.dll.
    /// </summary>
    public enum EDeviceType
    {
        CAE_COM = 2,
        CAE_VC02A = 1024,
        NEOD2VIRDEV_VCANRF40 = 4194304,
    }

    /// <summary>
    /// Networks of a device (0..255, carried in icsSpyMessage.NetworkID). LIN networks' names
    /// start with "LIN" and CAN networks' names contain "CAN"; LIN3 and LIN4 exist on the VC02A
    /// only.
    /// </summary>
    public enum eNetWorkID
    {
        NET_NONE = 0,
        CAN1 = 1,
        NETID_HSCAN = 2,
        NET_LIN = 20,
        LIN1 = 70,
        LIN2 = 71,
        LIN3 = 76,
        LIN4 = 77,
    }

    /// <summary>
    /// The value is the bit rate.
    /// </summary>
    public enum eLinBaudRateTypes
    {
        Baud_9600 = 9600,
        Baud_10417 = 10417,
        Baud_19200 = 19200,
    }
}

namespace ObneVan.FendarenSDK
{
    /// <summary>
    /// icsSpyMessage.Protocol.
    /// </summary>
    public enum SPY_PROTOCOL
    {
        SPY_PROTOCOL_CAN = 1,
        SPY_PROTOCOL_LIN = 12,
        SPY_PROTOCOL_CANFD = 30,
    }

    /// <summary>
    /// Bits of icsSpyMessage.StatusBitField that the trace reports.
    /// </summary>
    [Flags]
    public enum eDATA_STATUS_BITFIELD_1 : uint
    {
        ERROR_FRAME = 0x1,
        TX_MSG = 0x2,
        XTD_FRAME = 0x4,
        NOISE_DETECTED = 0x100,
        CRC_ERROR = 0x2000,
        OVERRUN_ERROR = 0x100000,
    }

    /// <summary>
    /// Bits of icsSpyMessage.StatusBitField2 that the trace reports.
    /// </summary>
    [Flags]
    public enum eDATA_STATUS_BITFIELD_2 : uint
    {
        FRAMING_ERROR = 0x20000,
        BREAK_TOO_SHORT = 0x400000,
    }
}
