using System;
using System.Runtime.InteropServices;
using WelreTia.EnumDefine;

namespace WelreTia.StructDefine
{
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
