/*
 * Wraps one adapter, opened through IcsNeo in the constructor. When the open succeeds, two
 * background threads run until Dispose clears the open flag. The receive thread polls frames,
 * keeps the newest 10000 in PauseMsgList and raises each one to subscribers and to the manager's
 * handler. The send thread sleeps on an event, then drains a queue of frames and pauses in order.
 * Every send path ends in TxMsg, which builds an icsSpyMessage and pins payloads over eight bytes
 * for the native call. The LIN schedule methods pass straight through to IcsNeo.
 */
using ExceptionRecords;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using ObneVan.EnumDefine;
using ObneVan.StructDefine;
using RenbeMex;

namespace ObneVan
{
    /// <summary>
    /// One device, opened through IcsNeo when it is made: a receive loop raises each frame, and a
    /// send thread works through the queued frames and pauses.
    /// </summary>
    public class FendarenNeoDevice : IDisposable
    {
        private NeoDevice _deviceInfo;
        private int _handle;
        /// <summary>
        /// Volatile because both worker threads poll it as their exit condition while Dispose
        /// clears it from another thread.
        /// </summary>
        private volatile bool _openFlag;
        private readonly Thread _rxThread;
        private readonly Thread _txThread;
        private readonly Queue<TxWorkArg> _txQueue = new Queue<TxWorkArg>();
        /// <summary>
        /// Wakes the send thread: SetTxEvent sets it to start draining, and Dispose sets it so the
        /// thread can see the cleared flag.
        /// </summary>
        private readonly AutoResetEvent _txEvent = new AutoResetEvent(false);
        /// <summary>
        /// Upper bound on PauseMsgList; once it is passed, the oldest frame is dropped.
        /// </summary>
        private const int PauseMsgLimit = 10000;

        public FendarenNeoDevice(NeoDevice device)
        {
            _deviceInfo = device;
            LinNetWorkID = eNetWorkID.LIN1;
            LinBaudRateTypes = eLinBaudRateTypes.Baud_19200;
            List<AisleModel> aisles = new List<AisleModel> { new AisleModel { AisleID = eNetWorkID.CAN1 } };
            // The VC02A gets four LIN channels and every other type gets two, always after CAN1.
            eNetWorkID[] lins = device.DeviceType == (int)EDeviceType.CAE_VC02A
                ? new[] { eNetWorkID.LIN1, eNetWorkID.LIN2, eNetWorkID.LIN3, eNetWorkID.LIN4 }
                : new[] { eNetWorkID.LIN1, eNetWorkID.LIN2 };
            foreach (eNetWorkID lin in lins)
            {
                AisleModel aisle = new AisleModel { AisleID = lin };
                // Any property change on a LIN channel, such as IsSlaver, switches that network
                // between slave and master in the driver.
                aisle.PropertyChanged += (s, e) => IcsNeo.fendarenSwitchSlaver_Master(aisle.AisleID, aisle.IsSlaver);
                aisles.Add(aisle);
            }
            AisleList = aisles;

            byte networks = 0;
            try
            {
                // Only a return of 1 counts as opened. An exception is logged and leaves the
                // device closed with no threads, so sends return 0 and Dispose does nothing.
                _openFlag = IcsNeo.icsneoOpenNeoDevice(ref _deviceInfo, ref _handle, ref networks, 1, 0) == 1;
            }
            catch (Exception ex)
            {
                ExceptionRecord.RecordException(ex);
            }
            if (!_openFlag) return;
            _rxThread = new Thread(ReceiveLoop) { IsBackground = true };
            _rxThread.Start();
            _txThread = new Thread(SendLoop) { IsBackground = true };
            _txThread.Start();
        }

        public NeoDevice DeviceInfo { get { return _deviceInfo; } }

        /// <summary>
        /// The type and serial number of DeviceInfo, as properties the windows can bind to.
        /// </summary>
        public int DeviceType { get { return _deviceInfo.DeviceType; } }

        public int SerialNumber { get { return _deviceInfo.SerialNumber; } }

        public bool OpenFlag { get { return _openFlag; } }

        /// <summary>
        /// The LIN network whose frame times the schedule and period sends allow for.
        /// </summary>
        public eNetWorkID LinNetWorkID { get; set; }

        public eLinBaudRateTypes LinBaudRateTypes { get; set; }

        /// <summary>
        /// The channels of the device.
        /// </summary>
        public IEnumerable<AisleModel> AisleList { get; private set; }

        /// <summary>
        /// Lets a script change the bytes of a single send before it is queued.
        /// </summary>
        public Func<int, byte[], byte[]> SingleTxHandle { get; set; }

        public event RxMessageEventHandler RxEventHandler;

        /// <summary>
        /// The latest received frames (up to 10000) that the trace has not kept; the crash
        /// handler saves them.
        /// </summary>
        public List<MessageDetail> PauseMsgList { get; } = new List<MessageDetail>();

        public void Dispose()
        {
            // A device that never opened has no threads to stop and no port to close.
            if (!_openFlag) return;
            _openFlag = false;
            // Frees the send thread from WaitOne so it can see the flag and leave; each thread
            // gets up to two seconds, and then the port closes regardless.
            _txEvent.Set();
            _rxThread.Join(2000);
            _txThread.Join(2000);
            int errors = 0;
            try
            {
                IcsNeo.icsneoClosePort(_handle, ref errors);
            }
            catch (Exception ex)
            {
                ExceptionRecord.RecordException(ex);
            }
        }

        public void ClearMessage()
        {
            lock (PauseMsgList) PauseMsgList.Clear();
        }

        /// <summary>
        /// Appends the frames to Log\MessageBlock.csv beside the exe.
        /// </summary>
        public void SaveMessageBlock(List<MessageDetail> messages)
        {
            List<MessageDetail> copy;
            // The copy is taken under the PauseMsgList lock, so when PauseMsgList itself is passed
            // in, the receive thread cannot change it mid-copy.
            lock (PauseMsgList) copy = messages.ToList();
            Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "Log");
            File.AppendAllLines(AppDomain.CurrentDomain.BaseDirectory + "Log\\MessageBlock.csv",
                copy.Select(x => string.Join(",", x.RtcTime, x.Network, x.ArbId, x.DataBytes)));
        }

        private void ReceiveLoop()
        {
            // One buffer is reused for every poll; icsneoGetMessages fills the first count
            // entries.
            icsSpyMessage[] msgs = new icsSpyMessage[20000];
            while (_openFlag)
            {
                try
                {
                    // Waits at most 100 ms, so the loop rechecks _openFlag about ten times a
                    // second even with no traffic.
                    IcsNeo.icsneoWaitForRxMessagesWithTimeOut(_handle, 100);
                    int count = 0, errors = 0;
                    // A zero return skips this pass and the loop polls again.
                    if (IcsNeo.icsneoGetMessages(_handle, ref msgs, ref count, ref errors) == 0) continue;
                    for (int i = 0; i < count; i++)
                    {
                        double time = 0;
                        IcsNeo.icsneoGetTimeStampForMsg(_handle, ref msgs[i], ref time);
                        MessageDetail md = new MessageDetail(msgs[i], time);
                        // The extra-data handle is released only after MessageDetail has been
                        // built from the frame.
                        if (msgs[i].ExtraDataPtrEnabled == 1)
                        {
                            IcsNeo.icsneoFreeExtraDataGchandle();
                        }
                        lock (PauseMsgList)
                        {
                            PauseMsgList.Add(md);
                            // With the limit at 10000, the 10001st frame pushes out the first, so
                            // the list holds the newest 10000.
                            if (PauseMsgList.Count > PauseMsgLimit) PauseMsgList.RemoveAt(0);
                        }
                        // Both handlers run on the receive thread; the main view model marshals to
                        // its dispatcher itself.
                        RxEventHandler?.Invoke(md);
                        NeoDeviceManager.instance.Handler_ReceiveMsg?.Invoke(md);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionRecord.RecordException(ex);
                    Thread.Sleep(100);
                }
            }
        }

        #region send
        /// <summary>
        /// Queues a frame or a pause; SetTxEvent starts the send thread on the queue.
        /// </summary>
        public void PushTxWork(TxWorkArg work)
        {
            // Queuing alone sends nothing; SetTxEvent must follow so that the send thread wakes.
            lock (_txQueue) _txQueue.Enqueue(work);
        }

        public void SetTxEvent()
        {
            _txEvent.Set();
        }

        private void SendLoop()
        {
            while (_openFlag)
            {
                // Several Set calls made before the wait count as one, but the inner loop drains
                // the whole queue on each wake.
                _txEvent.WaitOne();
                while (_openFlag)
                {
                    TxWorkArg work;
                    lock (_txQueue)
                    {
                        // The lock covers only the dequeue, so a slow send or a pause never blocks
                        // PushTxWork.
                        if (_txQueue.Count == 0) break;
                        work = _txQueue.Dequeue();
                    }
                    try
                    {
                        // A Sleep item delays every item queued after it, which is how timed
                        // sequences are built.
                        if (work.txOp == TxOp.Sleep)
                            Thread.Sleep(work.SleepTime);
                        else
                            TxMsg(work.ArbIDOrHeader, work.Data1, work.Data2, work.Data3, work.Data4, work.Data5, work.Data6, work.Data7, work.Data8,
                                work.MoreData, work.NumberBytesData, work.IsLinFrame, work.Net, work.IsCanFD, work.FdSwitch);
                    }
                    catch (Exception ex)
                    {
                        // A failing item is logged and the queue moves on to the next one.
                        ExceptionRecord.RecordException(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Sends msg on its NetworkID; isLin and isCanFd set the protocol, otherwise the protocol
        /// msg carries is kept (CAN when none).
        /// </summary>
        public int TxMessages(icsSpyMessage msg, bool isLin, bool isXtd, bool isRemote, bool isCanFd)
        {
            if (!_openFlag) return 0;
            // Protocol numbers follow SPY_PROTOCOL: 12 is LIN, 30 is CAN FD and 1 is CAN.
            if (isLin) msg.Protocol = 12;
            else if (isCanFd) msg.Protocol = 30;
            else if (msg.Protocol == 0) msg.Protocol = 1;
            // 0x4 is the XTD_FRAME status bit; 0x8 marks a remote frame.
            if (isXtd) msg.StatusBitField |= 0x4;
            if (isRemote) msg.StatusBitField |= 0x8;
            return IcsNeo.icsneoTxMessages(_handle, ref msg, msg.NetworkID, 1);
        }

        /// <summary>
        /// Sends dlc bytes (Data1..8, then more) on net; more than 8 go as CAN FD.
        /// </summary>
        public int TxMsg(int id, byte d1, byte d2, byte d3, byte d4, byte d5, byte d6, byte d7, byte d8, byte[] more, byte dlc, bool isLin, eNetWorkID net, bool isCanFd, bool fdSwitch)
        {
            // LIN and classic CAN cap the byte count at 8, e.g. dlc 12 with isCanFd false sends 8
            // bytes; only CAN FD keeps a larger count.
            icsSpyMessage msg = new icsSpyMessage
            {
                ArbIDOrHeader = id,
                NetworkID = (byte)net,
                NumberBytesData = isLin || !isCanFd ? Math.Min(dlc, (byte)8) : dlc,
                Data1 = d1, Data2 = d2, Data3 = d3, Data4 = d4, Data5 = d5, Data6 = d6, Data7 = d7, Data8 = d8,
            };
            // The FD switch bit is set only when the frame is also CAN FD.
            if (fdSwitch && isCanFd) msg.StatusBitField3 |= 0x10;
            GCHandle handle = default(GCHandle);
            // Payloads over 8 bytes go by pointer: Data1..8 and then more, cut or zero-padded to
            // the count. For example, dlc 12 with two bytes in more leaves the last two bytes
            // zero.
            if (msg.NumberBytesData > 8)
            {
                byte[] data = new byte[msg.NumberBytesData];
                new[] { d1, d2, d3, d4, d5, d6, d7, d8 }.Concat(more ?? new byte[0]).Take(data.Length).ToArray().CopyTo(data, 0);
                // Pinned so the native call reads a fixed address; the finally frees it once the
                // send returns or throws.
                handle = GCHandle.Alloc(data, GCHandleType.Pinned);
                msg.ExtraDataPtrEnabled = 1;
                msg.iExtraDataPtr = handle.AddrOfPinnedObject();
            }
            try
            {
                return TxMessages(msg, isLin, false, false, isCanFd);
            }
            finally
            {
                if (handle.IsAllocated) handle.Free();
            }
        }

        private static byte[] ParseHex(string data)
        {
            // Bytes are hex tokens split on any run of spaces; a non-hex token throws
            // FormatException.
            return data.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(x => byte.Parse(x, NumberStyles.HexNumber)).ToArray();
        }

        private int TxBytes(int id, byte[] data, eNetWorkID net, bool isCanFd, bool fdSwitch)
        {
            // Pads to at least eight bytes so b[0..7] exist. For example, "01 AB" gives 01 AB 00
            // 00 00 00 00 00 with a count of 2.
            byte[] b = data.Concat(new byte[8]).ToArray();
            // A network whose name starts with LIN is sent as a LIN frame.
            return TxMsg(id, b[0], b[1], b[2], b[3], b[4], b[5], b[6], b[7], data.Skip(8).ToArray(), (byte)data.Length,
                net.ToString().StartsWith("LIN"), net, isCanFd, fdSwitch);
        }

        /// <summary>
        /// Sends a frame given as hex text ("01 AB 00") on net; LIN on a LIN network.
        /// </summary>
        public int TxMsgString(int id, string data, bool isCanFd, eNetWorkID net)
        {
            return TxBytes(id, ParseHex(data), net, isCanFd, false);
        }

        /// <summary>
        /// Sends a CAN FD frame given as hex text on the network named net (e.g. "CAN1").
        /// </summary>
        public int TxFDMsgString(int id, string data, string net, bool fdSwitch)
        {
            // An unknown network name makes Enum.Parse throw ArgumentException.
            return TxBytes(id, ParseHex(data), (eNetWorkID)Enum.Parse(typeof(eNetWorkID), net), true, fdSwitch);
        }
        #endregion

        #region LIN schedule
        /// <summary>
        /// These forward to IcsNeo unchanged, with the network given as its byte number.
        /// </summary>
        public int fendarenSetLinScheduleCount(byte num, byte net) { return IcsNeo.fendarenSetLinScheduleCount(num, net); }
        public int fendarenSetLinScheduleInfo(byte index, int MsgId, int delay, byte net) { return IcsNeo.fendarenSetLinScheduleInfo(index, MsgId, delay, net); }
        public int fendarenSetLinScheduleMsgData(MessageInfo msgInfo, eNetWorkID net) { return IcsNeo.fendarenSetLinScheduleMsgData(msgInfo, net); }
        public int fendarenSetLinScheduleNotSendID(int MsgId, byte net) { return IcsNeo.fendarenSetLinScheduleNotSendID(MsgId, net); }
        public int fendarenSetLinScheduleSendID(int MsgId, byte net) { return IcsNeo.fendarenSetLinScheduleSendID(MsgId, net); }
        public int fendarenSetLinScheduleStart(byte net) { return IcsNeo.fendarenSetLinScheduleStart(net); }
        public int fendarenSetLinScheduleStop(byte net) { return IcsNeo.fendarenSetLinScheduleStop(net); }
        #endregion
    }
}
