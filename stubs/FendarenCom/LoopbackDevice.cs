// Stand-in for the FendarenCom driver of the VC01 adapter, which is not here: one virtual
// loopback device of type 2. Find reports it, open and close work, every transmitted frame comes
// back on the receive side with a time stamp, and a LIN schedule table that is loaded and started
// is played back frame by frame. Compiled into ObneVan (OBNEVAN) and into WelreTia, each with its
// own frame structures.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;

#if OBNEVAN
namespace ObneVan
#else
namespace WelreTia
#endif
{
    using EnumDefine;
    using StructDefine;
#if OBNEVAN
    using MessageInfo = RenbeMex.MessageInfo;
#endif

    internal class LoopbackDevice
    {
        public const int DeviceType = 2;

        private class Schedule
        {
            public List<KeyValuePair<int, int>> Slots = new List<KeyValuePair<int, int>>();
            public Dictionary<int, byte[]> Data = new Dictionary<int, byte[]>();
            public HashSet<int> NotSend = new HashSet<int>();
            public Thread Player;
            public volatile bool Running;
        }

        private readonly object _lock = new object();
        private readonly Queue<icsSpyMessage> _received = new Queue<icsSpyMessage>();
        private readonly List<GCHandle> _handedOut = new List<GCHandle>();
        private readonly AutoResetEvent _receivedEvent = new AutoResetEvent(false);
        private readonly Dictionary<int, Schedule> _schedules = new Dictionary<int, Schedule>();
        private readonly Stopwatch _clock = new Stopwatch();
        private bool _open;

        /// <summary>
        /// Reports the device on the first COM port of this machine (its serial number is the port
        /// number, which the device layers show as "COM" + number), or on COM1 where there is none.
        /// </summary>
        public int icsneoFindNeoDevices(uint DeviceTypes, ref NeoDevice[] pNeoDevice, ref int pNumDevices)
        {
            string port = SerialPort.GetPortNames().FirstOrDefault(x => Regex.IsMatch(x, "^COM[0-9]+$"));
            pNeoDevice[0] = new NeoDevice { DeviceType = DeviceType, SerialNumber = port == null ? 1 : int.Parse(port.Substring(3)), NumberOfClients = 2 };
            pNumDevices = 1;
            return 1;
        }

        public int icsneoOpenNeoDevice(ref NeoDevice pNeoDevice, ref int hObject, ref byte bNetworkIDs, int bConfigRead, int bSyncToPC)
        {
            if (pNeoDevice.DeviceType != DeviceType) return 0;
            lock (_lock)
            {
                _received.Clear();
                _open = true;
            }
            _clock.Restart();
            hObject = 1;
            return 1;
        }

        public int icsneoClosePort(int hObject, ref int pNumberOfErrors)
        {
            pNumberOfErrors = 0;
            foreach (int net in _schedules.Keys.ToList())
            {
                icsneoSetLinScheduleStop((byte)net);
            }
            lock (_lock) _open = false;
            return 1;
        }

        /// <summary>
        /// Hands out what was received; extra data stays valid until the next call.
        /// </summary>
        public int icsneoGetMessages(int hObject, ref icsSpyMessage[] pMsg, ref int pNumberOfMessages, ref int pNumberOfErrors)
        {
            pNumberOfErrors = 0;
            lock (_lock)
            {
                _handedOut.ForEach(x => x.Free());
                _handedOut.Clear();
                pNumberOfMessages = 0;
                while (_received.Count > 0 && pNumberOfMessages < pMsg.Length)
                {
                    icsSpyMessage msg = _received.Dequeue();
                    if (msg.ExtraDataPtrEnabled == 1)
                    {
                        byte[] copy = new byte[msg.NumberBytesData];
                        Marshal.Copy(msg.iExtraDataPtr, copy, 0, copy.Length);
                        Marshal.FreeHGlobal(msg.iExtraDataPtr);
                        GCHandle handle = GCHandle.Alloc(copy, GCHandleType.Pinned);
                        _handedOut.Add(handle);
                        msg.iExtraDataPtr = handle.AddrOfPinnedObject();
                    }
                    pMsg[pNumberOfMessages++] = msg;
                }
            }
            return 1;
        }

        public int icsneoWaitForRxMessagesWithTimeOut(int hObject, uint iTimeOut)
        {
            lock (_lock)
            {
                if (_received.Count > 0) return 1;
            }
            return _receivedEvent.WaitOne((int)iTimeOut) ? 1 : 0;
        }

        /// <summary>
        /// The frame comes back as received, flagged as sent (0x2) and time stamped.
        /// </summary>
        public int icsneoTxMessages(int hObject, ref icsSpyMessage pMsg, int lNetworkID, int lNumMessages, bool linChecksumErr = false)
        {
            lock (_lock)
            {
                if (!_open) return 0;
            }
            for (int i = 0; i < lNumMessages; i++)
            {
                icsSpyMessage msg = pMsg;
                msg.NetworkID = (byte)lNetworkID;
                msg.StatusBitField |= 0x2;
                Receive(msg);
            }
            return 1;
        }

        private void Receive(icsSpyMessage msg)
        {
            long us = _clock.ElapsedTicks * 1000000 / Stopwatch.Frequency;
            msg.TimeHardware = (int)us;
            msg.TimeHardware2 = (int)(us >> 32);
            msg.TimeSystem = Environment.TickCount;
            if (msg.ExtraDataPtrEnabled == 1)
            {
                IntPtr copy = Marshal.AllocHGlobal(msg.NumberBytesData);
                byte[] data = new byte[msg.NumberBytesData];
                Marshal.Copy(msg.iExtraDataPtr, data, 0, data.Length);
                Marshal.Copy(data, 0, copy, data.Length);
                msg.iExtraDataPtr = copy;
            }
            lock (_lock)
            {
                if (!_open) return;
                _received.Enqueue(msg);
            }
            _receivedEvent.Set();
        }

        public int icsneoGetTimeStampForMsg(int hObject, ref icsSpyMessage pMsg, ref double pTimeStamp)
        {
            pTimeStamp = ((long)(uint)pMsg.TimeHardware | (long)pMsg.TimeHardware2 << 32) / 1000000.0;
            return 1;
        }

        public int icsneoGetFireSettings(int hObject, ref SFireSettings pSettings, int iNumBytes) { return 1; }
        public int icsneoSetFireSettings(int hObject, ref SFireSettings pSettings, int iNumBytes, int bSaveToEEPROM) { return 1; }
        public int icsneoGetVCAN3Settings(int hObject, ref SVCAN3Settings pSettings, int iNumBytes) { return 1; }
        public int icsneoSetVCAN3Settings(int hObject, ref SVCAN3Settings pSettings, int iNumBytes, int bSaveToEEPROM) { return 1; }

        #region LIN schedule
        private Schedule ScheduleOf(int net)
        {
            lock (_schedules)
            {
                if (!_schedules.ContainsKey(net)) _schedules[net] = new Schedule();
                return _schedules[net];
            }
        }

        public int icsneoResetLinSchedule()
        {
            foreach (int net in _schedules.Keys.ToList())
            {
                icsneoSetLinScheduleStop((byte)net);
                lock (_schedules) _schedules[net] = new Schedule();
            }
            return 1;
        }

        public int icsneoSetLinScheduleCount(byte num, byte net)
        {
            Schedule s = ScheduleOf(net);
            s.Slots = Enumerable.Repeat(new KeyValuePair<int, int>(0, 0), num).ToList();
            return _open ? 1 : 0;
        }

        /// <summary>
        /// Slots are numbered from 1.
        /// </summary>
        public int icsneoSetLinScheduleInfo(byte index, int MsgId, int delay, byte net)
        {
            Schedule s = ScheduleOf(net);
            if (index < 1 || index > s.Slots.Count) return 0;
            s.Slots[index - 1] = new KeyValuePair<int, int>(MsgId, delay);
            return 1;
        }

        public int icsneoSetLinScheduleMsgData(icsSpyMessage pMsg, int lNetworkID)
        {
            byte[] data = { pMsg.Data1, pMsg.Data2, pMsg.Data3, pMsg.Data4, pMsg.Data5, pMsg.Data6, pMsg.Data7, pMsg.Data8 };
            ScheduleOf(lNetworkID).Data[pMsg.ArbIDOrHeader] = data.Take(Math.Min((int)pMsg.NumberBytesData, 8)).ToArray();
            return 1;
        }

        public int icsneoSetLinScheduleMsgData(MessageInfo msgInfo, int lNetworkID)
        {
            byte[] data = { msgInfo.B0, msgInfo.B1, msgInfo.B2, msgInfo.B3, msgInfo.B4, msgInfo.B5, msgInfo.B6, msgInfo.B7 };
            ScheduleOf(lNetworkID).Data[msgInfo.ArbId] = data.Take(Math.Min((int)msgInfo.Dlc, 8)).ToArray();
            return 1;
        }

        public int icsneoSetLinScheduleNotSendID(int MsgId, byte net)
        {
            ScheduleOf(net).NotSend.Add(MsgId);
            return 1;
        }

        public int icsneoSetLinScheduleSendID(int MsgId, byte net)
        {
            ScheduleOf(net).NotSend.Remove(MsgId);
            return 1;
        }

        /// <summary>
        /// Plays the table in slot order until stopped: each slot's frame (its data, or only the
        /// header for an id without data or switched off) after the slot's delay; an empty table
        /// plays nothing and waits.
        /// </summary>
        public int icsneoSetLinScheduleStart(byte net)
        {
            Schedule s = ScheduleOf(net);
            if (!_open || s.Running) return 0;
            s.Running = true;
            s.Player = new Thread(() =>
            {
                while (s.Running)
                {
                    if (s.Slots.Count == 0) Thread.Sleep(10);
                    foreach (var slot in s.Slots.ToList())
                    {
                        if (!s.Running) break;
                        byte[] data;
                        if (s.NotSend.Contains(slot.Key) || !s.Data.TryGetValue(slot.Key, out data)) data = new byte[0];
                        byte[] b = data.Concat(new byte[8]).ToArray();
                        Receive(new icsSpyMessage
                        {
                            NetworkID = net,
                            Protocol = 12,
                            ArbIDOrHeader = slot.Key,
                            NumberBytesData = (byte)data.Length,
                            Data1 = b[0], Data2 = b[1], Data3 = b[2], Data4 = b[3], Data5 = b[4], Data6 = b[5], Data7 = b[6], Data8 = b[7],
                        });
                        Thread.Sleep(Math.Max(1, slot.Value));
                    }
                }
            }) { IsBackground = true };
            s.Player.Start();
            return 1;
        }

        public int icsneoSetLinScheduleStop(byte net)
        {
            Schedule s = ScheduleOf(net);
            s.Running = false;
            s.Player?.Join(1000);
            return 1;
        }
        #endregion

        /// <summary>
        /// Slave nets answer headers; the loopback sends what it is given either way.
        /// </summary>
        public void SwitchSlaver_Master(eNetWorkID linNetworkID, bool isSlave)
        {
        }
    }
}
