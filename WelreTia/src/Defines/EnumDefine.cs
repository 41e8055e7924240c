using System;

namespace WelreTia.EnumDefine
{
    /// <summary>
    /// Networks of a device (0..255, carried in icsSpyMessage.NetworkID). LIN names contain "LIN"
    /// and CAN names "CAN"; CAN1/CAN2 are the VC02A's first two channels under their short names.
    /// </summary>
    public enum eNetWorkID
    {
        NONE = 0,
        NETID_CAEACAN1 = 1,
        CAN1 = NETID_CAEACAN1,
        NETID_CAEACAN2 = 2,
        CAN2 = NETID_CAEACAN2,
        CAN3 = 3,
        CAN4 = 4,
        CAN5 = 5,
        NET_HSCAN = 10,
        NET_MSCAN = 11,
        NET_SWCAN = 12,
        NET_LSFTCAN = 13,
        NET_HSCAN2 = 14,
        NET_HSCAN3 = 15,
        NET_LIN = 20,
        NET_LIN2 = 21,
        NET_LIN3 = 22,
        NET_LIN4 = 23,
        NETID_LIN = 24,
        IIC1 = 30,
        LIN1 = 70,
        LIN2 = 71,
        LIN3 = 76,
        LIN4 = 77,
        NETID_INVALID = 255,
    }

    /// <summary>
    /// The value is the bit rate.
    /// </summary>
    public enum eLinBaudRateTypes
    {
        Baud_None = 0,
        Baud_2400 = 2400,
        Baud_9600 = 9600,
        Baud_10417 = 10417,
        Baud_19200 = 19200,
    }

    /// <summary>
    /// Each name is Baud_ and the bit rate, which the VC02A driver reads out of the name; the CAN
    /// FD data rates follow the arbitration rates.
    /// </summary>
    public enum eCanBaudRateTypes
    {
        Baud_20000 = 0,
        Baud_33333,
        Baud_50000,
        Baud_62500,
        Baud_83333,
        Baud_100000,
        Baud_125000,
        Baud_250000,
        Baud_500000,
        Baud_800000,
        Baud_1000000,
        Baud_2000000,
        Baud_4000000,
        Baud_5000000,
    }

    /// <summary>
    /// Stored as byte in icsSpyMessage.Protocol.
    /// </summary>
    public enum eProtocol
    {
        CAN = 1,
        LIN = 12,
        CAN_FD = 30,
        IIC = 40,
    }

    /// <summary>
    /// The protocol numbers the VC02A driver switches on: classic CAN, LIN and CAN FD.
    /// </summary>
    public enum eSingleWireCANProtocols
    {
        SWCAN = (int)eProtocol.CAN,
    }

    public enum NLinProtocols
    {
        NLIN = (int)eProtocol.LIN,
    }

    public enum eProtocols
    {
        ETH = (int)eProtocol.CAN_FD,
    }

    /// <summary>
    /// Devices that run a LIN schedule table themselves.
    /// </summary>
    public enum eProductType
    {
        ECU = 2,
        CT4 = 1024,
    }

    /// <summary>
    /// Bits of icsSpyMessage.StatusBitField (0x1 error, 0x2 Tx and 0x4 extended frame are taken).
    /// </summary>
    [Flags]
    public enum eSWCANFlags
    {
        SWCAN_BUSERROR_ENABLED_FLAG = 0x400,
    }

    [Flags]
    public enum eETHERNETFlags
    {
        ETHERNET_BUSERROR_ENABLED_FLAG = 0x400,
    }

    /// <summary>
    /// Bits of icsSpyMessage.StatusBitField3: 0x10 is the CAN FD bit-rate switch.
    /// </summary>
    [Flags]
    public enum eETHERNETFlags3
    {
        ETHERNET_FDMULTISPEED_ENABLED_FLAG = 0x10,
    }

    /// <summary>
    /// NeoDevice.DeviceType of the adapters the drivers find.
    /// </summary>
    public enum eDeviceType
    {
        FENDAREN = 2,
        CAEAVC02A = 1024,
        CAEAVS01 = 2048,
        CAEACT01BV11 = 4194305,
        FENDAREN485BV10 = 4194306,
    }

    /// <summary>
    /// NeoDevice.DeviceType as the port configuration names it; names of one device share its
    /// value.
    /// </summary>
    public enum HardwareTypes
    {
        VCOMBOX_ONE_CH = (int)eDeviceType.FENDAREN,
        VCAN2 = VCOMBOX_ONE_CH,
        VCOMBOX_TWO_CH = (int)eDeviceType.CAEAVC02A,
        VCAN2B = VCOMBOX_TWO_CH,
        VIRTUALSERIAL_TWO_CH = (int)eDeviceType.CAEAVS01,
        USBTOUCH4_PCHOST = VIRTUALSERIAL_TWO_CH,
        CT01A = (int)eDeviceType.CAEACT01BV11,
        CT01B = CT01A,
        FIRE = 8,
        Fire3 = FIRE,
        VALUECAN3 = 16,
        ValueCAN3 = VALUECAN3,
        VALUECAN4 = 32,
        ValueCAN4B = VALUECAN4,
        ValueCAN2 = 64,
    }
}
