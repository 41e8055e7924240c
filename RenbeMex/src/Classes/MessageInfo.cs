/*
 * Holds a message's identifier, length, eight data bytes, an optional extra byte array, two flags
 * and a delay as plain auto-properties. The constructor presets length 8, identifier 1911 and
 * delay 100; everything else starts at zero, false or null.
 */
namespace RenbeMex.Classes
{
    public class MessageInfo
    {
        public MessageInfo()
        {
            Dlc = 8;
            ArbId = 1911;
            DelayTime = 100;
        }

        public int ArbId
        { get; set; }

        public byte Dlc
        { get; set; }

        public byte B0
        { get; set; }

        public byte B1
        { get; set; }

        public byte B2
        { get; set; }

        public byte B3
        { get; set; }

        public byte B4
        { get; set; }

        public byte B5
        { get; set; }

        public byte B6
        { get; set; }

        public byte B7
        { get; set; }

        public byte[] MoreByte
        { get; set; }

        public bool IsCanFD
        {get;set;}

        public bool FdSwitch
        {get;set;}

        public int DelayTime
        {get;set;}

    }
}
