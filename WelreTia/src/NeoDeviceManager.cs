/*
 * Keeps the list of attached devices found through icsneoFindNeoDevices and runs periodic CAN, CAN
 * FD, LIN and IIC frames plus LIN schedule tables on them. Each periodic frame is stored in a
 * dictionary under its key, with one AccurateTimer per key. The timer's callback re-reads the
 * frame under the dictionary's lock and transmits it, so a later start call for the same key only
 * swaps the frame and the interval. Payloads longer than 8 bytes live in pinned arrays whose
 * GCHandles are tracked per key and freed when replaced or stopped. Start and stop calls
 * coordinate with the callbacks through _periodStopId, _isWaittingPeriodStop and a single
 * AutoResetEvent, and the CAN and IIC paths share all three. LIN schedules run either inside the
 * device (ECU and CT4 types) or on a thread that loops over deep copies of MessageOC until RunFlag
 * is cleared.
 */
using ExceptionRecords;
using WelreTia;
using FendarenCommon;
using WelreTia.EnumDefine;
using WelreTia.StructDefine;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Threading;

namespace WelreTia
{
    /// <summary>
    /// Exposes a static instance but also has a public constructor; every object has its own
    /// tables, timers and dispatcher.
    /// </summary>
    public class NeoDeviceManager
    {
        /// <summary>
        /// Created during type initialization, so this instance's _dispatcher belongs to whichever
        /// thread first touches the class, and RefreshDevice marshals list changes to that thread.
        /// </summary>
        public static readonly NeoDeviceManager instance = new NeoDeviceManager();

        /// <summary>
        /// Captured at construction; Invoke on it runs the changes to _neoDeviceCol on that thread
        /// while the calling thread waits.
        /// </summary>
        private readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;
        /// <summary>
        /// Devices found by the last RefreshDevice; the items are disposed and replaced on each
        /// refresh.
        /// </summary>
        private   ObservableCollection<FendarenNeoDevice> _neoDeviceCol = new ObservableCollection<FendarenNeoDevice>();
        /// <summary>
        /// After a refresh that found devices, this is the same collection object as _neoDeviceCol,
        /// not a copy; the timer callbacks only check it for null.
        /// </summary>
        private   ObservableCollection<FendarenNeoDevice> _curDevice;
        /// <summary>
        /// Key whose next plain tick signals _periodStopSendMsgEvent; CAN and IIC start and stop
        /// calls all write it, so it holds whatever the last call set.
        /// </summary>
        private   int _periodStopId;
        private   Thread Threads;

        /// <summary>
        /// Armed by start calls and by a callback that sees a stop flag; the tick for _periodStopId
        /// clears it when it signals the event.
        /// </summary>
        private   bool _isWaittingPeriodStop;
        /// <summary>
        /// Auto-reset, so each Set releases one waiting start or stop call.
        /// </summary>
        private   AutoResetEvent _periodStopSendMsgEvent = new AutoResetEvent(false);

        /// <summary>
        /// One timer per CAN, CAN FD or LIN key; its presence decides whether a start call
        /// reschedules an existing timer or creates a new one, and StopPeriodMessage ignores keys
        /// that are not here.
        /// </summary>
        private   Dictionary<int, AccurateTimer> _periodMessageTimerDic = new Dictionary<int, AccurateTimer>();
        /// <summary>
        /// The frame each tick sends; it also serves as the lock object for the CAN tables and for
        /// the tick itself.
        /// </summary>
        public    Dictionary<int, icsSpyMessage> _periodMessageDic = new Dictionary<int, icsSpyMessage>();
        Dictionary<int, icsSpyMessageJ1850> _periodLinMessageDic = new Dictionary<int, icsSpyMessageJ1850>();
        /// <summary>
        /// Set to true by StopPeriodMessage; the next tick for that key turns the timer into a
        /// single shot and resets the flag to false.
        /// </summary>
        Dictionary<int, bool> _periodMessageStopFlagDic = new Dictionary<int, bool>();
        /// <summary>
        /// IIC counterpart of _periodMessageStopFlagDic, guarded by the _periodIICMessageDic lock.
        /// </summary>
        Dictionary<int, bool> _periodIICMessageStopFlagDic = new Dictionary<int, bool>();

        private Dictionary<int, GCHandle> _periodMessageStateGchandleDic = new Dictionary<int, GCHandle>();
        /// <summary>
        /// Pinned payload buffers for frames over 8 bytes, keyed like _periodMessageDic; the stored
        /// frame's iExtraDataPtr points into the buffer, so a handle may be freed only after its
        /// frame has been replaced or removed.
        /// </summary>
        public  Dictionary<int, GCHandle> _periodMessageDataGchandleDic = new Dictionary<int, GCHandle>();

        /// <summary>
        /// The IIC tables below are keyed by AddressID &lt;&lt; 16 | command, and
        /// _periodIICMessageDic is their lock.
        /// </summary>
        private  Dictionary<int, AccurateTimer> _periodIICMessageTimerDic = new Dictionary<int, AccurateTimer>();
        public   Dictionary<int, icsSpyMessage> _periodIICMessageDic = new Dictionary<int, icsSpyMessage>();
        public   Dictionary<int, GCHandle> _periodIICMessageDataGchandleDic = new Dictionary<int, GCHandle>();

        /// <summary>
        /// LIN schedule entries; ChangeLinHeaderScheduleOc replaces the whole list, and readers
        /// deep-copy it, so the schedule thread picks up a new list at its next pass.
        /// </summary>
        ObservableCollection<MessageInfo> MessageOC = new ObservableCollection<MessageInfo>();

        public NeoDeviceManager()
        {
            
        }

        /// <summary>
        /// Runs on the finalizer thread without taking the locks; it disposes the ID-keyed timers
        /// before freeing the pinned buffers their frames point into.
        /// </summary>
        ~NeoDeviceManager()
        {
            foreach (var periodItem in _periodMessageTimerDic.Values)
            {
                periodItem.Dispose();
            }
            _periodMessageTimerDic.Clear();
            _periodMessageDic.Clear();

            foreach (var handle in _periodMessageStateGchandleDic.Values)
            {
                handle.Free();
            }
            _periodMessageStateGchandleDic.Clear();

            foreach (var handle in _periodMessageDataGchandleDic.Values)
            {
                handle.Free();
            }
            _periodMessageDataGchandleDic.Clear();
        }

        //-----------------------------------------------------------
        public   ObservableCollection<FendarenNeoDevice> NeoDeviceCol
        {
            get
            {
                return _neoDeviceCol;
            }
            set
            {
               
                _neoDeviceCol = value;
            }
        }
        public   int DeviceNums
        {
            get
            {
                return _neoDeviceCol.Count<FendarenNeoDevice>();
            }
        }

        /// <summary>
        /// Called with the key on each CAN tick, before sending and under the _periodMessageDic
        /// lock; CycHandler_GetChecksum is only consulted when this is set.
        /// </summary>
        public Action<int> CycHandler { get; set; }
        /// <summary>
        /// Receives the key and a fresh 8-byte copy of Data1..Data8 after CycHandler runs; changing
        /// the array does not alter the frame that is then sent.
        /// </summary>
        public Action<int, byte[]> CycHandler_GetChecksum { get; set; }
        public Func<int, byte[], bool> CycHandler_CheckCrc { get; set; }
        public Func<int, byte[], byte> CanHandler_CheckCrc { get; set; }
        /// <summary>
        /// Takes a LIN ID and 8 data bytes and returns the bytes to send; the result must have at
        /// least 8 elements, because indexes 0 to 7 are read back.
        /// </summary>
        public Func<int, byte[], byte[]> LinHandler_CRC { get; set; }

        public   ObservableCollection<FendarenNeoDevice> CurDevice
        {
            get
            {
                return _curDevice;
            }
            set
            {
               
                _curDevice = value;
            }
        }
        /// <summary>
        /// Disposes and clears the current devices, asks the driver for all devices into a 255-slot
        /// array, and wraps each device found in a FendarenNeoDevice added on the dispatcher
        /// thread. Returns 1 whatever the driver reports; when the search fails or finds nothing,
        /// the list stays empty and CurDevice keeps its previous value.
        /// </summary>
        public   int RefreshDevice()
        {
            int ret = 0;
            int nbNeoDvices = 1;
            FendarenNeoDevice neoDevice = null;

             // nbNeoDvices is passed by ref with this array and read back as the number of entries
             // to wrap.
             NeoDevice[] ndNeoToOpen = Enumerable.Repeat(default(NeoDevice), 255).ToArray();
            Thread.Sleep(1);

            //清除  
            foreach (var  item in _neoDeviceCol)
            {
                // Disposal happens before the clear, and CurDevice refers to this same collection,
                // so any reference to these devices held elsewhere now points at a disposed
                // object.
                item.Dispose();
            }
            _dispatcher.Invoke(() =>
            {
                _neoDeviceCol.Clear();
            });

            ret = new IceNeo_dllimport().icsneoFindNeoDevices(0xFFFFFFFF, ref ndNeoToOpen, ref nbNeoDvices);
            if (ret == 1)
            {
                for (int i = 0; i < nbNeoDvices; i++)
                {
                    _dispatcher.Invoke(delegate
                    {
                        // i and neoDevice are read inside the delegate; Invoke is synchronous, so
                        // each delegate finishes before i advances.
                        neoDevice = new FendarenNeoDevice(ndNeoToOpen[i]);
                        _neoDeviceCol.Add(neoDevice);
                      
                    });
                }
                if (nbNeoDvices != 0)
                {
                    _dispatcher.Invoke(delegate
                    {
                        // Assigns the collection itself, so CurDevice and NeoDeviceCol share one
                        // object.
                        CurDevice = _neoDeviceCol;

                    });
                }
            }
            return 1;
        }

        /// <summary>
        /// An Index past the end returns null; a negative Index reaches the indexer and throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public FendarenNeoDevice GetDeviceByIndex(int Index)
        {
            if (Index >= _neoDeviceCol.Count<FendarenNeoDevice>())
                return null;
            else
                return _neoDeviceCol[Index];
        }

        /// <summary>
        /// Does nothing until a refresh has set CurDevice.
        /// </summary>
        public   void ClearCurDeviceMsgItems()
        {
            if (_curDevice != null)
            {
                foreach (FendarenNeoDevice item in _curDevice)
                {
                    item.ClearMessage();
                }
            }
        }

        /// <summary>
        /// _cd must not be null.
        /// </summary>
        public   void ClearCurDeviceMsgItems( FendarenNeoDevice _cd)
        {
            _cd.ClearMessage();
        }

        /// <summary>
        /// Stops one periodic frame with a handshake. The key's stop flag is set, and the next tick
        /// sends the frame and switches the timer to one more shot a Period later. That final tick
        /// sees the flag cleared, _isWaittingPeriodStop set and a matching _periodStopId, so it
        /// signals the event. With a Period of 100 ms, teardown starts roughly 100 to 200 ms after
        /// the call. Unknown keys are ignored.
        /// </summary>
        public   void StopPeriodMessage(int ArbIDOrHeader)
        {
            if (_periodMessageTimerDic.ContainsKey(ArbIDOrHeader))
            {
                _periodStopId = ArbIDOrHeader;

                lock (_periodMessageDic)
                {
                    if (_periodMessageStopFlagDic.ContainsKey(ArbIDOrHeader))
                        _periodMessageStopFlagDic[ArbIDOrHeader] = true; //会在下一次周期发送前停止周期发送    
                    else
                        _periodMessageStopFlagDic.Add(ArbIDOrHeader, true);
                }

                // Waits at most 15000 ms; if the device is closed or CurDevice is null, no tick
                // sends, and teardown goes ahead once the wait runs out.
                _periodStopSendMsgEvent.WaitOne(15000);
                // Cleared here in case the wait timed out, so the flag armed by the callback does
                // not stay set.
                _isWaittingPeriodStop = false;

                // Disposed before the frame and its pinned buffer are removed, so the buffer
                // outlives the timer.
                _periodMessageTimerDic[ArbIDOrHeader].Dispose();
                lock (_periodMessageDic)
                {
                    _periodMessageTimerDic.Remove(ArbIDOrHeader);
                    _periodMessageDic.Remove(ArbIDOrHeader);
                    _periodLinMessageDic.Remove(ArbIDOrHeader);
                    _periodMessageStopFlagDic.Remove(ArbIDOrHeader);
                }

                if (_periodMessageStateGchandleDic.ContainsKey(ArbIDOrHeader))
                {
                    GCHandle StateGcHandle = _periodMessageStateGchandleDic[ArbIDOrHeader];
                    StateGcHandle.Free();

                    _periodMessageStateGchandleDic.Remove(ArbIDOrHeader);
                }

                // Freed only after the frame that points into the buffer has left
                // _periodMessageDic.
                if (_periodMessageDataGchandleDic.ContainsKey(ArbIDOrHeader))
                {
                    _periodMessageDataGchandleDic[ArbIDOrHeader].Free();
                    _periodMessageDataGchandleDic.Remove(ArbIDOrHeader);
                }
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// IIC version of StopPeriodMessage, with the same handshake; only the low 16 bits of
        /// ArbIDOrHeader count, e.g. AddrId 0x50 and command 0x1234 give key 0x501234, as in
        /// StartPeriodIICMessageString.
        /// </summary>
        public   void StopPeriodIICMessage(int ArbIDOrHeader, byte AddrId)
        {
            int key = AddrId << 16 | (ArbIDOrHeader & 0xFFFF);
            if (_periodIICMessageTimerDic.ContainsKey(key))
            {
                _periodStopId = key;

                lock (_periodIICMessageDic)
                {
                    if (_periodIICMessageStopFlagDic.ContainsKey(key))
                        _periodIICMessageStopFlagDic[key] = true; //会在下一次周期发送前停止周期发送  
                    else
                        _periodIICMessageStopFlagDic.Add(key, true);
                }

                // Same 15000 ms cap; IIC ticks signal the same event as CAN ticks.
                _periodStopSendMsgEvent.WaitOne(15000);
                _isWaittingPeriodStop = false;

                _periodIICMessageTimerDic[key].Dispose();
                lock (_periodIICMessageDic)
                {
                    _periodIICMessageTimerDic.Remove(key);
                    _periodIICMessageDic.Remove(key);
                    _periodIICMessageStopFlagDic.Remove(key);
                }

                if (_periodIICMessageDataGchandleDic.ContainsKey(key))
                {
                    _periodIICMessageDataGchandleDic[key].Free();
                    _periodIICMessageDataGchandleDic.Remove(key);
                }
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Tears everything down without taking the locks and without the stop handshake: timers
        /// first, then the pinned buffers, then the frame and flag tables. _isWaittingPeriodStop
        /// and _periodStopId are left as they are.
        /// </summary>
        public   void StopAllPeriodMessage()
        {
            foreach (int Key in _periodMessageTimerDic.Keys)
            {
                _periodMessageTimerDic[Key].Dispose();
            }
            _periodMessageTimerDic.Clear();

            foreach (int Key in _periodIICMessageTimerDic.Keys)
            {
                _periodIICMessageTimerDic[Key].Dispose();
            }
            _periodIICMessageTimerDic.Clear();

            foreach (var StateGcHandle in _periodMessageStateGchandleDic.Values)
            {
                StateGcHandle.Free();
            }
            _periodMessageStateGchandleDic.Clear();

            foreach (var DataGcHandle in _periodMessageDataGchandleDic.Values)
            {
                DataGcHandle.Free();
            }
            _periodMessageDataGchandleDic.Clear();

            foreach (var DataGcHandle in _periodIICMessageDataGchandleDic.Values)
            {
                DataGcHandle.Free();
            }
            _periodIICMessageDataGchandleDic.Clear();

            _periodMessageDic.Clear();
            _periodIICMessageDic.Clear();
            _periodLinMessageDic.Clear();
            _periodIICMessageStopFlagDic.Clear();
            _periodMessageStopFlagDic.Clear();

            // Forces a collection once the buffers are unpinned.
            GC.Collect();
        }

        /// <summary>
        /// Parses hex text with Convert.ToUInt32 in base 16, e.g. "1A" gives 26; a value too large
        /// for 32 bits is recorded and 0 is returned. Only OverflowException is caught, so other
        /// parse errors propagate.
        /// </summary>
        int ConvertFromHex(string num)
        {
            uint numHex = 0;
            try
            {
                numHex = Convert.ToUInt32(num, 16);
            }
            catch (OverflowException ex)
            {
                ExceptionRecord.RecordException(ex);
            }
            return Convert.ToInt32(numHex);
        }
        /// <summary>
        /// Builds a LIN protected ID. Bits 0 to 5 of ID are kept, bit 6 becomes the XOR of bits 0,
        /// 1, 2 and 4, and bit 7 the inverted XOR of bits 1, 3, 4 and 5; any input bits 6 and 7 are
        /// overwritten. Example: 0x01 gives bit 6 = 1 and bit 7 = NOT 0 = 1, so 0xC1; 0x3C gives
        /// bit 6 = 0 and bit 7 = NOT 1 = 0, so 0x3C.
        /// </summary>
        byte GetProtectedIDFromID(byte ID)
        {
            bool[] Parity = new bool[8];
            for (int BitPos = 0; BitPos <= 7; BitPos++)
            {
                int wPower = Convert.ToInt32(Math.Pow(2, BitPos));
                Parity[BitPos] = ((ID & wPower) != 0);
            }

            Parity[6] = (Parity[0] ^ Parity[1] ^ Parity[2] ^ Parity[4]);
            Parity[7] = !(Parity[1] ^ Parity[3] ^ Parity[4] ^ Parity[5]);

            int sum = 0;
            for (int BitPos = 0; BitPos <= 7; BitPos++)
            {
                sum += Convert.ToByte(Parity[BitPos]) * Convert.ToInt32(Math.Pow(2, BitPos));
            }
            return Convert.ToByte(sum);
        }

        /// <summary>
        /// Starts or updates the periodic frame for one ID on the channel named by CanChannle, then
        /// waits until the first tick has sent it or Period ms have passed. A second call for the
        /// same ID reuses the existing timer and replaces the frame and interval. The callback,
        /// however, keeps the device, network and Period captured when the timer was created, and
        /// that Period is the delay a later stop uses.
        /// </summary>
        public   void StartPeriodMessage(int ArbIDOrHeader, byte Data1, byte Data2, byte Data3, byte Data4, byte Data5, byte Data6, byte Data7, byte Data8,
                                                  byte[] ExtraBytes, byte NumberBytesData, int Period, bool Islintype = false,bool Iscanfd=false,string CanChannle = "CAN1")
        {

            byte net = 0;
            // Resolves the channel name to its device and, through net, to the network ID put into
            // the frame and passed to TxMessages.
            var neonetPair= FireConfigMode.instance.NetstrCan(CanChannle,ref net);
            FendarenNeoDevice _cd = neonetPair.CurDevice;

            // Bit 31 is cleared, e.g. 0x80000123 becomes 0x123, and the cleared value keys every
            // table.
            if ((ArbIDOrHeader & 0x80000000) == 0x80000000)
            {
                ArbIDOrHeader &= 0x7FFFFFFF;
            }

            icsSpyMessage SendMessage = new icsSpyMessage();
            SendMessage.ArbIDOrHeader = ArbIDOrHeader;
            // LIN and classic CAN cap the length at 8; LIN takes this branch even when Iscanfd is
            // also set.
            if (!Iscanfd||Islintype)
            {
                if (NumberBytesData > 8)
                {
                    SendMessage.NumberBytesData = 8;
                }
                else
                {
                    SendMessage.NumberBytesData = NumberBytesData;
                }
            }
            else
            {
                // The requested count indexes this table, and the entry becomes the frame length;
                // a count past the end of the table throws IndexOutOfRangeException.
                byte[] DlcCheck = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 12, 12, 12, 12, 16, 16, 16, 16, 20, 20, 20, 20, 24, 24, 24, 24, 32, 32, 32, 32, 32, 32, 32, 32, 48, 48, 48, 48, 48, 48, 48, 48, 48, 48, 48, 48, 48, 48, 48, 48, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64 };
                SendMessage.NumberBytesData = DlcCheck[NumberBytesData];
            }

            // A default handle that is not allocated; it only becomes real when a previous pinned
            // buffer for this ID is being replaced.
            GCHandle oldDataHandle = new GCHandle();
            // Up to 8 bytes travel in Data1..Data8; longer CAN FD payloads go through a separate
            // buffer.
            if (SendMessage.NumberBytesData <= 8 || !Iscanfd)
            {
                SendMessage.Data1 = Data1;
                SendMessage.Data2 = Data2;
                SendMessage.Data3 = Data3;
                SendMessage.Data4 = Data4;
                SendMessage.Data5 = Data5;
                SendMessage.Data6 = Data6;
                SendMessage.Data7 = Data7;
                SendMessage.Data8 = Data8;
            }
            else
            {
                SendMessage.ExtraDataPtrEnabled = 1;

                // Frame bytes 0 to 7 come from Data1..Data8 and the rest from ExtraBytes,
                // zero-filled when ExtraBytes is null or short; e.g. length 12 with 2 extra bytes
                // leaves bytes 10 and 11 as 0.
                byte[] DataFrame = new byte[SendMessage.NumberBytesData];
                DataFrame[0] = Data1;
                DataFrame[1] = Data2;
                DataFrame[2] = Data3;
                DataFrame[3] = Data4;
                DataFrame[4] = Data5;
                DataFrame[5] = Data6;
                DataFrame[6] = Data7;
                DataFrame[7] = Data8;
                for (int i = 8; i < SendMessage.NumberBytesData; i++)
                {
                    if (ExtraBytes != null && (i - 8) < ExtraBytes.Length)
                    {
                        DataFrame[i] = ExtraBytes[i - 8];
                    }
                    else
                    {//当传上来的数据长度与Dlc不符时,用0补充
                        DataFrame[i] = 0;
                    }
                }
                // Pinned so the address stored in iExtraDataPtr stays valid for every later tick
                // until the handle is freed.
                GCHandle handle = GCHandle.Alloc(DataFrame, GCHandleType.Pinned);
                SendMessage.iExtraDataPtr = handle.AddrOfPinnedObject();

                // The old handle for this ID is set aside rather than freed, because the frame
                // currently stored still points into it.
                if (_periodMessageDataGchandleDic.ContainsKey(SendMessage.ArbIDOrHeader))
                {
                    oldDataHandle = _periodMessageDataGchandleDic[SendMessage.ArbIDOrHeader];
                    _periodMessageDataGchandleDic[SendMessage.ArbIDOrHeader] = handle;
                }
                else
                {
                    _periodMessageDataGchandleDic.Add(SendMessage.ArbIDOrHeader, handle);
                }
            }
            SendMessage.NetworkID = net;
            // LIN takes precedence over CAN FD when both flags are set.
            if (Islintype)
            {
                SendMessage.Protocol = (byte)eProtocol.LIN;
            }
            else if(!Iscanfd)
            {
                SendMessage.Protocol = (byte)eProtocol.CAN;
            }
            else
            {
                SendMessage.Protocol = (byte)eProtocol.CAN_FD;
            }

            if (_periodMessageDic.ContainsKey(ArbIDOrHeader))
            {
                lock (_periodMessageDic)
                {//改变周期报文需要线程同步
                    _periodMessageDic[ArbIDOrHeader] = SendMessage;
                }
            }
            else
            {
                lock (_periodMessageDic)
                {
                    _periodMessageDic.Add(ArbIDOrHeader, SendMessage);
                }
            }
            // Freed only now that the new frame has replaced the old one under the lock, so a tick
            // never sends a frame whose buffer has been released.
            if (oldDataHandle.IsAllocated)
            {
                oldDataHandle.Free();
            }

                // Arms the first-send handshake: the next tick for this ID that finds no stop flag
                // will signal _periodStopSendMsgEvent.
                _periodStopId = ArbIDOrHeader;
                _isWaittingPeriodStop = true;
                if (_periodMessageTimerDic.ContainsKey(ArbIDOrHeader))
                {
                    lock (_periodMessageDic)
                    {//改变周期报文需要线程同步
                        _periodMessageDic[ArbIDOrHeader] = SendMessage;
                    }
                    // An existing timer is rescheduled with (0, Period), the same values a new
                    // timer is created with.
                    _periodMessageTimerDic[ArbIDOrHeader].ChangeAccurateTimer(0, (uint)Period);
                }
                else
                {
                    lock (_periodMessageDic)
                    {
                        // ArbIDOrHeader is passed as the timer state, and the callback reads the
                        // int key back from the pointer it receives.
                        _periodMessageTimerDic.Add(ArbIDOrHeader, new AccurateTimer((Objects, timerOrWaitFired) =>
                        {
                            int Key = (int)Marshal.PtrToStructure(Objects, typeof(int));
                            lock (_periodMessageDic)
                            {
                                // Nothing is sent while CurDevice is null or the channel's device
                                // is not open, and no handshake signal is given either, so waiting
                                // callers run into their timeouts.
                                if (_periodMessageDic.ContainsKey(Key) && CurDevice != null && _cd.OpenFlag == true)
                                {
                                    //CRC校验值置0
                                    if (CycHandler != null)
                                    {
                                        CycHandler(Key);
                                        if (CycHandler_GetChecksum != null)
                                        {
                                            byte[] data = new byte[8];
                                            data[0] = _periodMessageDic[Key].Data1;
                                            data[1] = _periodMessageDic[Key].Data2;
                                            data[2] = _periodMessageDic[Key].Data3;
                                            data[3] = _periodMessageDic[Key].Data4;
                                            data[4] = _periodMessageDic[Key].Data5;
                                            data[5] = _periodMessageDic[Key].Data6;
                                            data[6] = _periodMessageDic[Key].Data7;
                                            data[7] = _periodMessageDic[Key].Data8;
                                            CycHandler_GetChecksum(Key, data);
                                        }
                                    }
                                    _cd.TxMessages(_periodMessageDic[Key] , 1, false, (eNetWorkID)net, false, false, false, false, false);
                                 
                                    // A pending stop makes this the last regular tick: the timer
                                    // switches to one more shot after Period, and that shot sends
                                    // once more and then signals the stop waiter, since it finds
                                    // the flag false.
                                    if (_periodMessageStopFlagDic.ContainsKey(Key) && _periodMessageStopFlagDic[Key])
                                    {
                                        _isWaittingPeriodStop = true;
                                        _periodMessageTimerDic[Key].ChangeAccurateTimer((uint)Period, 0);
                                        _periodMessageStopFlagDic[Key] = false;
                                    }
                                    else if (_isWaittingPeriodStop && (_periodStopId == Key))
                                    {
                                        _periodStopSendMsgEvent.Set();
                                        _isWaittingPeriodStop = false;
                                    }
                                }
                            }
                        }, ArbIDOrHeader, 0, (uint)Period));
                    }
                }
            // Blocks for at most Period ms (none when Period is 0), and normally ends sooner
            // because the immediate first tick signals. A further 10 ms follows, then the shared
            // flag is cleared.
            _periodStopSendMsgEvent.WaitOne(Period);
            Thread.Sleep(10);
            _isWaittingPeriodStop = false;

        }

        /// <summary>
        /// Periodic send of a frame given as hex text ("01 AB 00"). With linByChannel a channel
        /// named LIN… sends LIN frames; with fdByLength more than 8 bytes go as CAN FD.
        /// </summary>
        public void StartPeriodMessageString(int ArbIDOrHeader, string datastring, int Period, bool linByChannel, bool fdByLength, string CanChannle = "CAN1")
        {
            // Tokens are space-separated hex bytes; a non-hex token throws FormatException and one
            // above FF throws OverflowException. b is at least 8 long so that b[0]..b[7] exist,
            // e.g. "01 AB" gives 01 AB 00 00 00 00 00 00 with no extra bytes and length 2.
            byte[] data = datastring.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries).Select(x => Byte.Parse(x, System.Globalization.NumberStyles.AllowHexSpecifier)).ToArray();
            byte[] b = new byte[Math.Max(8, data.Length)];
            data.CopyTo(b, 0);
            // The length passed is the token count cast to byte; a 12-token string with fdByLength
            // goes out as CAN FD, with tokens 9 to 12 as ExtraBytes.
            StartPeriodMessage(ArbIDOrHeader, b[0], b[1], b[2], b[3], b[4], b[5], b[6], b[7], b.Skip(8).ToArray(), (byte)data.Length, Period,
                linByChannel && CanChannle.Contains("LIN"), fdByLength && data.Length > 8, CanChannle);
        }

        /// <summary>
        /// CAN FD variant in which the frame length comes from NumberBytesData rather than the
        /// token count; missing tokens stay 0 and tokens past the length are ignored. It shares the
        /// ID-keyed tables and timers with StartPeriodMessage, so calling either one for the same
        /// ID replaces the frame.
        /// </summary>
        public   void StartPeriodCANFDMessageString(int ArbIDOrHeader, string datastring, byte NumberBytesData, int Period,string CanChannle = "CAN1")
        {

            byte net = 0;
            var neonetPair = FireConfigMode.instance.NetstrCan(CanChannle, ref net);
            FendarenNeoDevice _cd = neonetPair.CurDevice;

            if ((ArbIDOrHeader & 0x80000000) == 0x80000000)
            {
                ArbIDOrHeader &= 0x7FFFFFFF;
            }

            icsSpyMessage SendMessage = new icsSpyMessage();
            SendMessage.ArbIDOrHeader = ArbIDOrHeader;
            SendMessage.Protocol = (byte)eProtocol.CAN_FD;
            
                byte[] DlcCheck = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 12, 12, 12, 12, 16, 16, 16, 16, 20, 20, 20, 20, 24, 24, 24, 24, 32, 32, 32, 32, 32, 32, 32, 32, 48, 48, 48, 48, 48, 48, 48, 48, 48, 48, 48, 48, 48, 48, 48, 48, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64 };
                // Same length table as StartPeriodMessage; an index past its end throws.
                SendMessage.NumberBytesData = DlcCheck[NumberBytesData];

                string[] mylist = datastring.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                GCHandle oldDataHandle = new GCHandle();

                // At least 8 long, so Data1..Data8 can always be read.
                byte[] DataFrame = new byte[Math.Max(SendMessage.NumberBytesData, (byte)8)];
                for (int i = 0; i < SendMessage.NumberBytesData; i++)
                {
                    if (i < mylist.Length)
                    {
                        DataFrame[i] = Byte.Parse(mylist[i], System.Globalization.NumberStyles.AllowHexSpecifier);
                    }
                }

                // Frames of up to 8 bytes use Data1..Data8 even though the protocol is CAN FD.
                if (SendMessage.NumberBytesData <= 8)
                {
                    SendMessage.Data1 = DataFrame[0];
                    SendMessage.Data2 = DataFrame[1];
                    SendMessage.Data3 = DataFrame[2];
                    SendMessage.Data4 = DataFrame[3];
                    SendMessage.Data5 = DataFrame[4];
                    SendMessage.Data6 = DataFrame[5];
                    SendMessage.Data7 = DataFrame[6];
                    SendMessage.Data8 = DataFrame[7];
                }
                else
                {
                    SendMessage.ExtraDataPtrEnabled = 1;
                    GCHandle handle = GCHandle.Alloc(DataFrame, GCHandleType.Pinned);
                    SendMessage.iExtraDataPtr = handle.AddrOfPinnedObject();

                    if (_periodMessageDataGchandleDic.ContainsKey(SendMessage.ArbIDOrHeader))
                    {
                        oldDataHandle = _periodMessageDataGchandleDic[SendMessage.ArbIDOrHeader];
                        _periodMessageDataGchandleDic[SendMessage.ArbIDOrHeader] = handle;
                    }
                    else
                    {
                        _periodMessageDataGchandleDic.Add(SendMessage.ArbIDOrHeader, handle);
                    }
                }
            SendMessage.NetworkID = net;
           
                if (_periodMessageDic.ContainsKey(ArbIDOrHeader))
                {
                    lock (_periodMessageDic)
                    {//改变周期报文需要线程同步
                        _periodMessageDic[ArbIDOrHeader] = SendMessage;
                    }
                }
                else
                {
                    lock (_periodMessageDic)
                    {
                        _periodMessageDic.Add(ArbIDOrHeader, SendMessage);
                    }
                }
                // Released only after the new frame is stored, as in StartPeriodMessage.
                if (oldDataHandle.IsAllocated)
                {
                    oldDataHandle.Free();
                }

                _periodStopId = ArbIDOrHeader;
                _isWaittingPeriodStop = true;
                if (_periodMessageTimerDic.ContainsKey(ArbIDOrHeader))
                {
                    lock (_periodMessageDic)
                    {//改变周期报文需要线程同步
                        _periodMessageDic[ArbIDOrHeader] = SendMessage;
                    }
                    _periodMessageTimerDic[ArbIDOrHeader].ChangeAccurateTimer(0, (uint)Period);
                }
                else
                {
                    lock (_periodMessageDic)
                    {
                        _periodMessageTimerDic.Add(ArbIDOrHeader, new AccurateTimer((Objects, timerOrWaitFired) =>
                        {
                            int Key = (int)Marshal.PtrToStructure(Objects, typeof(int));
                            lock (_periodMessageDic)
                            {
                                if (_periodMessageDic.ContainsKey(Key) && CurDevice != null && _cd.OpenFlag == true)
                                {
                                    if (CycHandler != null)
                                    {//CRC校验值置0
                                        CycHandler(Key);
                                        if (CycHandler_GetChecksum != null)
                                        {
                                            byte[] data = new byte[8];
                                            data[0] = _periodMessageDic[Key].Data1;
                                            data[1] = _periodMessageDic[Key].Data2;
                                            data[2] = _periodMessageDic[Key].Data3;
                                            data[3] = _periodMessageDic[Key].Data4;
                                            data[4] = _periodMessageDic[Key].Data5;
                                            data[5] = _periodMessageDic[Key].Data6;
                                            data[6] = _periodMessageDic[Key].Data7;
                                            data[7] = _periodMessageDic[Key].Data8;
                                            CycHandler_GetChecksum(Key, data);
                                        }
                                    }
                                    // Same send as the StartPeriodMessage callback except that the
                                    // last TxMessages argument is true; whichever method first
                                    // created the timer for an ID decides which variant runs.
                                    _cd.TxMessages(_periodMessageDic[Key] , 1, false, (eNetWorkID)net, false, false, false, false, true);

                                    if (_periodMessageStopFlagDic.ContainsKey(Key) && _periodMessageStopFlagDic[Key])
                                    {
                                        _isWaittingPeriodStop = true;
                                        _periodMessageTimerDic[Key].ChangeAccurateTimer((uint)Period, 0);
                                        _periodMessageStopFlagDic[Key] = false;
                                    }
                                    else if (_isWaittingPeriodStop && (_periodStopId == Key))
                                    {
                                        _periodStopSendMsgEvent.Set();
                                        _isWaittingPeriodStop = false;
                                    }
                                }
                            }
                        }, ArbIDOrHeader, 0, (uint)Period));
                    }
                }
            // Same first-send wait as in StartPeriodMessage.
            _periodStopSendMsgEvent.WaitOne(Period);
            Thread.Sleep(10);
            _isWaittingPeriodStop = false;

        }

        /// <summary>
        /// Starts or updates a periodic IIC write. AddressID goes into NetworkID, CommandID (cut to
        /// 16 bits) into ArbIDOrHeader, and the table key is AddressID &lt;&lt; 16 | CommandID. It
        /// uses its own IIC tables and lock but the same handshake fields and event as the CAN
        /// path.
        /// </summary>
        public   void StartPeriodIICMessageString(byte AddressID, int CommandID, string datastring, int Period,string IICChannle = "IIC1")
        {
            FendarenNeoDevice _cd = FireConfigMode.instance.NetstrIIC(IICChannle).CurDevice;

            // Only values above 0xFFFF are masked, e.g. 0x12345 becomes 0x2345.
            if (CommandID > 0xFFFF)
            {
                CommandID &= 0xFFFF;
            }
            int key = CommandID | (AddressID << 16);
            icsSpyMessage SendMessage = new icsSpyMessage();
            SendMessage.ArbIDOrHeader = CommandID;
            SendMessage.NetworkID = AddressID;
            SendMessage.Protocol = (byte)eProtocol.IIC;

            string[] mylist = datastring.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            int ByteNums = mylist.Length;

            // The byte count is split across two fields: 300 tokens (0x12C) give NumberBytesData
            // 0x2C and NumberBytesHeader 0x01.
            SendMessage.NumberBytesData = (byte)(ByteNums);
            SendMessage.NumberBytesHeader = (byte)(ByteNums >> 8);

            // An empty string gives ByteNums 0 and an 8-byte zero frame.
            byte[] DataFrame = new byte[Math.Max(ByteNums, 8)];
            for (int i = 0; i < ByteNums; i++)
            {
                if (i < mylist.Length)
                {
                    DataFrame[i] = Byte.Parse(mylist[i], System.Globalization.NumberStyles.AllowHexSpecifier);
                }
            }

            GCHandle oldDataHandle = new GCHandle();
            if (ByteNums <= 8)
            {
                SendMessage.Data1 = DataFrame[0];
                SendMessage.Data2 = DataFrame[1];
                SendMessage.Data3 = DataFrame[2];
                SendMessage.Data4 = DataFrame[3];
                SendMessage.Data5 = DataFrame[4];
                SendMessage.Data6 = DataFrame[5];
                SendMessage.Data7 = DataFrame[6];
                SendMessage.Data8 = DataFrame[7];
            }
            else
            {
                // More than 8 bytes are pinned and tracked under the IIC key; the replaced handle
                // is freed after the new frame is stored, as on the CAN path.
                SendMessage.ExtraDataPtrEnabled = 1;
                GCHandle handle = GCHandle.Alloc(DataFrame, GCHandleType.Pinned);
                SendMessage.iExtraDataPtr = handle.AddrOfPinnedObject();

                if (_periodIICMessageDataGchandleDic.ContainsKey(key))
                {
                    oldDataHandle = _periodIICMessageDataGchandleDic[key];
                    _periodIICMessageDataGchandleDic[key] = handle;
                }
                else
                {
                    _periodIICMessageDataGchandleDic.Add(key, handle);
                }
            }

            lock (_periodIICMessageDic)
            {
                if (_periodIICMessageDic.ContainsKey(key))
                {
                    _periodIICMessageDic[key] = SendMessage;
                }
                else
                {
                    _periodIICMessageDic.Add(key, SendMessage);
                }
            }

            if (oldDataHandle.IsAllocated)
            {
                oldDataHandle.Free();
            }

            _periodStopId = key;
            _isWaittingPeriodStop = true;
            if (_periodIICMessageTimerDic.ContainsKey(key))
            {
                lock (_periodIICMessageDic)
                {//改变周期报文需要线程同步
                    _periodIICMessageDic[key] = SendMessage;
                }
                // An existing timer keeps the device captured when it was created; only the frame
                // and the interval change.
                _periodIICMessageTimerDic[key].ChangeAccurateTimer(0, (uint)Period);
            }
            else
            {
                lock (_periodIICMessageDic)
                {
                    _periodIICMessageTimerDic.Add(key, new AccurateTimer((Objects, timerOrWaitFired) =>
                    {
                        int Key = (int)Marshal.PtrToStructure(Objects, typeof(int));

                        lock (_periodIICMessageDic)
                        {
                            if (_periodIICMessageDic.ContainsKey(Key) && CurDevice != null && _cd.OpenFlag == true)
                            {
                                // IIC ticks call TxIICMessages and skip the CAN checksum handlers.
                                _cd.TxIICMessages(_periodIICMessageDic[Key] , false, false);

                                if (_periodIICMessageStopFlagDic.ContainsKey(Key) && _periodIICMessageStopFlagDic[Key])
                                {
                                    _isWaittingPeriodStop = true;
                                    _periodIICMessageTimerDic[Key].ChangeAccurateTimer((uint)Period, 0);
                                    _periodIICMessageStopFlagDic[Key] = false;
                                }
                                else if (_isWaittingPeriodStop && (_periodStopId == Key))
                                {
                                    _periodStopSendMsgEvent.Set();
                                    _isWaittingPeriodStop = false;
                                }
                            }
                        }
                    }, key, 0, (uint)Period));
                }
            }
            // Same first-send wait as on the CAN path.
            _periodStopSendMsgEvent.WaitOne(Period);
            Thread.Sleep(10);
            _isWaittingPeriodStop = false;

        }

        /// <summary>
        /// Loop condition of the software LIN schedule thread; StopLinSchedule clears it, and
        /// StartLinHeaderSchedule sets it again after joining the old thread.
        /// </summary>
        bool RunFlag = true;



        /// <summary>
        /// Starts a LIN schedule from MessageOC. When STstyle is "LIN" and the device is an ECU or
        /// CT4 type, the table is loaded into the device and started there. Otherwise a separate
        /// thread sends each entry with TxMsgString, sleeps its DelayTime, and repeats until
        /// RunFlag is cleared. Either way the call then blocks for the sum of all DelayTime values,
        /// e.g. entries of 10, 20 and 50 ms block for 80 ms.
        /// </summary>
        public void StartLinHeaderSchedule(string STstyle, string netstr)      //发送linHeader 
        {
            // A thread stopped by StopLinSchedule first finishes its current pass, so it is joined
            // before RunFlag is set true again.
            if (!RunFlag && Threads != null)
            {
                Threads.Join();
            }
            RunFlag = true;

            byte spyNetIndex = 0;
            FendarenNeoDevice device = FireConfigMode.instance.NetstrLin(netstr, ref spyNetIndex).CurDevice;
            bool isDeviceSchedule = false;

            if (STstyle.Equals("LIN"))
            {
                if (device.DeviceInfo.DeviceType == (uint)eProductType.ECU || device.DeviceInfo.DeviceType == (uint)eProductType.CT4)
                {
                    // Works on a deep copy, so the CRC results written below do not change
                    // MessageOC.
                    ObservableCollection<MessageInfo> linMessageList = CopyHelper.DeepCopy<ObservableCollection<MessageInfo>>(MessageOC);
                    device.fendarenSetLinScheduleStop(spyNetIndex);
                    // A zero result from setting the count returns before anything is loaded,
                    // leaving the schedule stopped.
                    if (device.fendarenSetLinScheduleCount((byte)linMessageList.Count, spyNetIndex) == 0)
                    {
                        return;
                    }
                    // Schedule slots are numbered from 1.
                    byte num = 1;
                    foreach (MessageInfo msg in linMessageList)
                    {
                        device.fendarenSetLinScheduleInfo(num, msg.ArbId, msg.DelayTime, spyNetIndex);
                        if (LinHandler_CRC != null)
                        {
                            byte[] data = new byte[] { msg.B0, msg.B1, msg.B2, msg.B3, msg.B4, msg.B5, msg.B6, msg.B7 };
                            data = LinHandler_CRC(msg.ArbId, data);
                            msg.B0 = data[0];
                            msg.B1 = data[1];
                            msg.B2 = data[2];
                            msg.B3 = data[3];
                            msg.B4 = data[4];
                            msg.B5 = data[5];
                            msg.B6 = data[6];
                            msg.B7 = data[7];
                        }

                        device.fendarenSetLinScheduleMsgData(msg, (eNetWorkID)spyNetIndex);
                        device.fendarenSetLinScheduleSendID(msg.ArbId , spyNetIndex);
                        num++;
                    }
                    device.fendarenSetLinScheduleStart(spyNetIndex);
                    isDeviceSchedule = true;
                }
            }

            if (!isDeviceSchedule)
            {
                ThreadStart starter = (() =>
                  {
                      while (RunFlag)
                      {
                          Thread.Sleep(1);
                          // Copied on every pass, so a list swapped in by
                          // ChangeLinHeaderScheduleOc takes effect at the next pass and CRC output
                          // never reaches MessageOC.
                          ObservableCollection<MessageInfo> tmpMessageOc = CopyHelper.DeepCopy<ObservableCollection<MessageInfo>>(MessageOC);
                          foreach (var msg in tmpMessageOc)
                          {
                              if (LinHandler_CRC != null)
                              {
                                  byte[] data = new byte[] { msg.B0, msg.B1, msg.B2, msg.B3, msg.B4, msg.B5, msg.B6, msg.B7 };
                                  data = LinHandler_CRC(msg.ArbId,data);
                                  msg.B0 = data[0];
                                  msg.B1 = data[1];
                                  msg.B2 = data[2];
                                  msg.B3 = data[3];
                                  msg.B4 = data[4];
                                  msg.B5 = data[5];
                                  msg.B6 = data[6];
                                  msg.B7 = data[7];
                              }

                              string strData = "";
                              // Bytes are written with Convert.ToString in base 16, lowercase and
                              // unpadded (0x0A becomes "a"), separated by spaces, and only up to
                              // Dlc.
                              if (msg.Dlc >= 1) strData += Convert.ToString(msg.B0, 16) + " ";
                              if (msg.Dlc >= 2) strData += Convert.ToString(msg.B1, 16) + " ";
                              if (msg.Dlc >= 3) strData += Convert.ToString(msg.B2, 16) + " ";
                              if (msg.Dlc >= 4) strData += Convert.ToString(msg.B3, 16) + " ";
                              if (msg.Dlc >= 5) strData += Convert.ToString(msg.B4, 16) + " ";
                              if (msg.Dlc >= 6) strData += Convert.ToString(msg.B5, 16) + " ";
                              if (msg.Dlc >= 7) strData += Convert.ToString(msg.B6, 16) + " ";
                              if (msg.Dlc == 8) strData += Convert.ToString(msg.B7, 16);
                              device.TxMsgString(msg.ArbId, strData, "00", false, true,true, netstr); //strData 不带校验位，此函数自动加校验位
                              // DelayTime is the gap after each entry; RunFlag is checked only
                              // once a whole pass is done.
                              Thread.Sleep(msg.DelayTime);
                          }
                      }
                  });

                // A new Thread is a foreground thread by default, so it keeps the process alive
                // until RunFlag is cleared.
                Threads = new Thread(starter);
                Threads.Start();
            }

            // The wait covers one pass over the schedule as MessageOC holds it at this moment.
            var scheduleMessageOc = CopyHelper.DeepCopy<ObservableCollection<MessageInfo>>(MessageOC);
            var temp_totaldelay =0;
            foreach (var item in scheduleMessageOc)
            {
                temp_totaldelay+=item.DelayTime;
            }
            Thread.Sleep(temp_totaldelay);
        }

        /// <summary>
        /// For ECU and CT4 devices this sends the stop command; for other devices it only clears
        /// RunFlag, and the thread ends after finishing its current pass.
        /// </summary>
        public void StopLinSchedule(string netstr)
        {
            byte spyNetIndex = 0;
            FendarenNeoDevice device = FireConfigMode.instance.NetstrLin(netstr, ref spyNetIndex).CurDevice;
            if (device.DeviceInfo.DeviceType == (uint)eProductType.ECU || device.DeviceInfo.DeviceType == (uint)eProductType.CT4)
            {
                device.fendarenSetLinScheduleStop(spyNetIndex);
                return;
            }

            RunFlag = false;
        }

        /// <summary>
        /// Replaces MessageOC with a deep copy of Messageoc, so later edits to the caller's list
        /// are not seen. For ECU and CT4 devices it also runs the CRC handler on MessageOC's own
        /// items and pushes only their data; slot count, IDs and delays stay as
        /// StartLinHeaderSchedule loaded them. A null device only skips the device update.
        /// </summary>
        public void ChangeLinHeaderScheduleOc(ObservableCollection<MessageInfo> Messageoc, string netstr)
        {
            eNetWorkID net = eNetWorkID.LIN1;
            // This overload of NetstrLin fills an eNetWorkID rather than a byte.
            FendarenNeoDevice _cd = FireConfigMode.instance.NetstrLin(netstr, ref net).CurDevice;
            MessageOC = CopyHelper.DeepCopy<ObservableCollection<MessageInfo>>(Messageoc);

            if (_cd != null)
            {
                if (_cd.DeviceInfo.DeviceType == (uint)eProductType.ECU || _cd.DeviceInfo.DeviceType == (uint)eProductType.CT4)
                {
                    byte num = 1;
                    foreach (MessageInfo msg in MessageOC)
                    {
                        if (LinHandler_CRC != null)
                        {
                            byte[] data = new byte[] { msg.B0, msg.B1, msg.B2, msg.B3, msg.B4, msg.B5, msg.B6, msg.B7 };
                            data = LinHandler_CRC(msg.ArbId, data);
                            msg.B0 = data[0];
                            msg.B1 = data[1];
                            msg.B2 = data[2];
                            msg.B3 = data[3];
                            msg.B4 = data[4];
                            msg.B5 = data[5];
                            msg.B6 = data[6];
                            msg.B7 = data[7];
                        }
                        _cd.fendarenSetLinScheduleMsgData(msg, net);
                        num++;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the live list, not a copy; changing it changes what the next schedule pass
        /// sends.
        /// </summary>
        public ObservableCollection<MessageInfo> GetMessageOC()
        {
            return MessageOC;
        }

        /// <summary>
        /// Sends one LIN slave response. The CRC handler, if set, rewrites msg's bytes in place on
        /// the caller's object, and the first Dlc bytes are formatted as hex. That text is
        /// registered with SetLinMsgRxInfo under the ID cut to a byte and sent with
        /// TxSlaveMsgString. The call ends with WaitForLinMsgRx(3000).
        /// </summary>
        public void SlaveScheduleTxMessage(MessageInfo msg, string netstr, bool linChecksumErr = false)
        {
            eNetWorkID net = eNetWorkID.LIN1;
            FendarenNeoDevice _cd = FireConfigMode.instance.NetstrLin(netstr, ref net).CurDevice;

            if (LinHandler_CRC != null)
            {
                byte[] data = new byte[] { msg.B0, msg.B1, msg.B2, msg.B3, msg.B4, msg.B5, msg.B6, msg.B7 };
                data = LinHandler_CRC(msg.ArbId,data);
                msg.B0 = data[0];
                msg.B1 = data[1];
                msg.B2 = data[2];
                msg.B3 = data[3];
                msg.B4 = data[4];
                msg.B5 = data[5];
                msg.B6 = data[6];
                msg.B7 = data[7];
            }

            string strData = "";
            // X2 keeps every byte at two uppercase digits, e.g. 0x0A becomes "0A"; Trim drops the
            // trailing space left when Dlc is below 8.
            if (msg.Dlc >= 1) strData += msg.B0.ToString("X2") + " ";
            if (msg.Dlc >= 2) strData += msg.B1.ToString("X2") + " ";
            if (msg.Dlc >= 3) strData += msg.B2.ToString("X2") + " ";
            if (msg.Dlc >= 4) strData += msg.B3.ToString("X2") + " ";
            if (msg.Dlc >= 5) strData += msg.B4.ToString("X2") + " ";
            if (msg.Dlc >= 6) strData += msg.B5.ToString("X2") + " ";
            if (msg.Dlc >= 7) strData += msg.B6.ToString("X2") + " ";
            if (msg.Dlc >= 8) strData += msg.B7.ToString("X2");
            _cd.SetLinMsgRxInfo((byte)msg.ArbId, strData.Trim(), net);

            _cd.TxSlaveMsgString(msg.ArbId, strData.Trim(), net, linChecksumErr);  //strData 不带校验位，此函数自动加校验位

            _cd.WaitForLinMsgRx(3000);
        }

        public struct tmpObject
        {
            public object tmp1;
            public object tmp2;
            public object tmp3;
        }

        //-----------------------------------------------------------
    }
}
