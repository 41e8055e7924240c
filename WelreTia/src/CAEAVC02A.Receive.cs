using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using WelreTia.EnumDefine;
using WelreTia.StructDefine;

namespace WelreTia
{
    /// <summary>
    /// The receive side of the VC02A driver. The device answers in the frames the send side
    /// builds: 0xAA, a big-endian 16-bit total length, the payload, a checksum. Payload 00 is a
    /// command reply (00, group, sub-command, data); 01 a CAN or CAN FD frame (01, channel, 10,
    /// 00, 00, flags, id big-endian, DLC, data) and 02 a LIN frame (02, channel, 10, 00, 00, id,
    /// DLC, data), both followed by the time stamp (hours, then microseconds big-endian) before
    /// the checksum. Anything outside such frames is boot-loader text, one reply per line.
    /// </summary>
    public partial class CAEAVC02A
    {
        private static readonly eNetWorkID[] CanChannels = { eNetWorkID.NONE, eNetWorkID.NETID_CAEACAN1, eNetWorkID.NETID_CAEACAN2, eNetWorkID.CAN3, eNetWorkID.CAN4, eNetWorkID.CAN5 };
        private static readonly eNetWorkID[] LinChannels = { eNetWorkID.NONE, eNetWorkID.LIN1, eNetWorkID.LIN2, eNetWorkID.LIN3, eNetWorkID.LIN4 };

        void ce()
        {
            List<byte> received = new List<byte>();
            byte[] chunk = new byte[4096];
            while (!_closing)
            {
                int count;
                try
                {
                    count = Sp.Read(chunk, 0, chunk.Length);
                }
                catch (TimeoutException)
                {
                    continue;
                }
                catch (Exception)
                {
                    return;
                }
                for (int i = 0; i < count; i++)
                {
                    received.Add(chunk[i]);
                }
                SplitReceived(received);
            }
        }

        /// <summary>
        /// Takes every whole frame and text line off the front of received; a partial one stays.
        /// </summary>
        void SplitReceived(List<byte> received)
        {
            while (received.Count > 0)
            {
                if (received[0] != 0xAA)
                {
                    int end = received.IndexOf((byte)'\n');
                    int next = received.IndexOf(0xAA);
                    if (end < 0 || (next >= 0 && next < end)) end = next - 1;
                    if (end < 0 && next < 0) return;
                    RecievedString = Encoding.ASCII.GetString(received.GetRange(0, end + 1).ToArray()).Trim();
                    received.RemoveRange(0, end + 1);
                    if (RecievedString != "")
                    {
                        RxHandler?.Invoke(RecievedString, ExceptString);
                    }
                    continue;
                }
                if (received.Count < 3) return;
                int length = received[1] << 8 | received[2];
                if (length < 5)
                {
                    received.RemoveAt(0);
                    continue;
                }
                if (received.Count < length) return;
                byte[] frame = received.GetRange(0, length).ToArray();
                if (getChecksum(frame, length - 1) != frame[length - 1])
                {
                    received.RemoveAt(0);
                    continue;
                }
                received.RemoveRange(0, length);
                HandleFrame(frame);
            }
        }

        void HandleFrame(byte[] frame)
        {
            switch (frame[3])
            {
                case 0x00:
                    if (frame[4] == 0x0A)
                    {
                        string text = Encoding.ASCII.GetString(frame, 6, frame.Length - 7).TrimEnd('\0');
                        if (frame[5] == 0x00) _VC02Aconfig.HardwareVersion = text;
                        else if (frame[5] == 0x01) _VC02Aconfig.SoftwareVersion = text;
                    }
                    _waitEvent.Set();
                    break;
                case 0x01:
                    if (frame[4] < CanChannels.Length) AddReceived(CanFrame(frame));
                    break;
                case 0x02:
                    if (frame[4] < LinChannels.Length) AddReceived(LinFrame(frame));
                    break;
            }
        }

        icsSpyMessage CanFrame(byte[] frame)
        {
            byte flags = frame[8];
            icsSpyMessage msg = NewMessage(frame, CanChannels[frame[4]], frame[9] << 24 | frame[10] << 16 | frame[11] << 8 | frame[12], 13);
            msg.Protocol = (flags & 0x02) != 0 ? (byte)eProtocols.ETH : (byte)eSingleWireCANProtocols.SWCAN;
            if ((flags & 0x01) != 0) msg.StatusBitField3 |= (int)eETHERNETFlags3.ETHERNET_FDMULTISPEED_ENABLED_FLAG;
            if ((flags & 0x04) != 0) msg.StatusBitField |= (int)eSWCANFlags.SWCAN_BUSERROR_ENABLED_FLAG;
            if (msg.ArbIDOrHeader > 0x7FF) msg.StatusBitField |= 0x4;
            return msg;
        }

        icsSpyMessage LinFrame(byte[] frame)
        {
            icsSpyMessage msg = NewMessage(frame, LinChannels[frame[4]], frame[8], 9);
            msg.Protocol = (byte)NLinProtocols.NLIN;
            return msg;
        }

        /// <summary>
        /// The frame's id, data (DLC at dlcIndex) and time stamp; more than 8 bytes are pinned
        /// until FreeExtraDataGchandle.
        /// </summary>
        icsSpyMessage NewMessage(byte[] frame, eNetWorkID net, int id, int dlcIndex)
        {
            int dlc = frame[dlcIndex];
            byte[] data = new byte[Math.Max(8, dlc)];
            Array.Copy(frame, dlcIndex + 1, data, 0, dlc);
            int time = dlcIndex + 1 + dlc;
            icsSpyMessage msg = new icsSpyMessage
            {
                NetworkID = (byte)net,
                ArbIDOrHeader = id,
                NumberBytesData = (byte)dlc,
                Data1 = data[0], Data2 = data[1], Data3 = data[2], Data4 = data[3],
                Data5 = data[4], Data6 = data[5], Data7 = data[6], Data8 = data[7],
                TimeSystem = Environment.TickCount,
                TimeStampHardwareID = frame[time],
                TimeSystem2 = (uint)(frame[time + 1] << 24 | frame[time + 2] << 16 | frame[time + 3] << 8 | frame[time + 4]),
            };
            if (dlc > 8)
            {
                GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
                lock (_listGchandle) _listGchandle.Add(handle);
                msg.ExtraDataPtrEnabled = 1;
                msg.iExtraDataPtr = handle.AddrOfPinnedObject();
            }
            return msg;
        }

        /// <summary>
        /// Adds a frame for icsneoGetMessages, waiting while it copies the list out.
        /// </summary>
        void AddReceived(icsSpyMessage msg)
        {
            while (isgeting)
            {
                Thread.Sleep(0);
            }
            ising = true;
            RecieveMsgsList.Add(msg);
            ising = false;
        }
    }
}
