/*
 * Finds the attached devices with icsneoFindNeoDevices and sends frames on a repeating schedule.
 * RefreshDevice fills an observable device collection through the dispatcher. The Start/Stop
 * period methods keep one timer, one stored message and at most one pinned data buffer per key,
 * for CAN, CAN FD and LIN and separately for IIC. Each timer callback locks its message
 * dictionary, reads the stored message again and transmits it on the device chosen when the key
 * was first started, so a restart only replaces the message and reprograms the timer. Start and
 * stop calls both wait on callbacks through one shared AutoResetEvent plus _periodStopId and
 * _isWaittingPeriodStop, so a start blocks for up to a period and a stop for up to 15 seconds. The
 * LIN master schedule either uses the device's own schedule calls or runs on a loop thread that
 * reads MessageOC again on each pass, and an optional LinHandler_CRC can rewrite the eight data
 * bytes before they are sent.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using ExceptionRecords;
using WelreTia.Common;
using WelreTia.EnumDefine;
using WelreTia.StructDefine;


namespace WelreTia
{
    public class NeoDeviceManager
    {
        /// <summary>
        /// Single shared instance built during type initialization. The constructor is still
        /// public, and the dispatcher and every period dictionary below belong to each instance
        /// separately.
        /// </summary>
        public static readonly NeoDeviceManager instance = new NeoDeviceManager();
        /// <summary>
        /// Captured when the instance is created, so it is the dispatcher of the thread that first
        /// touches this class (WPF creates one if that thread had none). RefreshDevice routes every
        /// change to _neoDeviceCol through it.
        /// </summary>
        private readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;

        /// <summary>
        /// After a refresh that found devices, this refers to the same collection object as
        /// _neoDeviceCol, not a copy. The timer callbacks only test it for null before sending.
        /// </summary>
        private ObservableCollection<FendarenNeoDevice> _curDevice;

        //以下多线程用于解决周期性快速发送数据 遇到的问题 在指定的周期内某些ID不发送数据的问题（loseID)
        private ObservableCollection<FendarenNeoDevice> _neoDeviceCol = new ObservableCollection<FendarenNeoDevice>();

        /// <summary>
        /// The LIN loop thread most recently started by StartLinHeaderSchedule. The loop keeps
        /// running only while this field still points at it, so assigning a new thread makes an
        /// older loop leave after its current pass.
        /// </summary>
        private System.Threading.Thread Threads;

        /// <summary>
        /// One auto-reset event shared by every CAN, LIN and IIC key. Callbacks set it when
        /// _isWaittingPeriodStop is true and _periodStopId matches their key. Start methods wait on
        /// it for at most one period, and stop methods for at most 15000 ms. Only one key at a time
        /// is recorded in _periodStopId, so overlapping start or stop calls on different keys share
        /// this one signal.
        /// </summary>
        private AutoResetEvent _periodStopSendMsgEvent = new AutoResetEvent(false);
        /// <summary>
        /// Set true by the start methods before they wait, and by a callback that has just consumed
        /// a stop flag. Cleared by the callback that signals the event, and by the waiting caller
        /// once its wait ends.
        /// </summary>
        private bool _isWaittingPeriodStop = false;
        /// <summary>
        /// Key whose next send should release the waiter. Plain CAN/LIN keys and combined IIC keys
        /// (address &lt;&lt; 16 | command) go into this same field.
        /// </summary>
        private int _periodStopId = 0;
        /// <summary>
        /// One AccurateTimer per CAN, CAN FD or LIN key. Adding timers and the callbacks' lookups
        /// happen under lock (_periodMessageDic).
        /// </summary>
        private System.Collections.Generic.Dictionary<int, AccurateTimer> _periodMessageTimerDic = new System.Collections.Generic.Dictionary<int, AccurateTimer>();
        /// <summary>
        /// 用于存放周期性发送的CAN消息
        /// </summary>
        public System.Collections.Generic.Dictionary<int, icsSpyMessage> _periodMessageDic = new System.Collections.Generic.Dictionary<int, icsSpyMessage>();
        /// <summary>
        /// 用于存放周期性发送的LIN协议中的消息，该消息只包含10字节
        /// </summary>
        private System.Collections.Generic.Dictionary<int, icsSpyMessageJ1850> _periodLinMessageDic = new System.Collections.Generic.Dictionary<int, icsSpyMessageJ1850>();
        /// <summary>
        /// Stop requests per key. StopPeriodMessage writes true, and the callback for that key
        /// resets it to false after the send in which it saw it.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, bool> _periodMessageStopFlagDic = new System.Collections.Generic.Dictionary<int, bool>();
        private System.Collections.Generic.Dictionary<int, bool> _periodIICMessageStopFlagDic = new System.Collections.Generic.Dictionary<int, bool>();
        private System.Collections.Generic.Dictionary<int, GCHandle> _periodMessageStateGchandleDic = new System.Collections.Generic.Dictionary<int, GCHandle>();
        /// <summary>
        /// Pinned buffers for CAN FD payloads above eight bytes, keyed like _periodMessageDic. The
        /// stored message holds only the address of the pinned array, so the handle has to stay
        /// allocated while a timer can still send that message. It is freed once the message is
        /// replaced or removed.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, GCHandle> _periodMessageDataGchandleDic = new System.Collections.Generic.Dictionary<int, GCHandle>();

        //用于个性化编程的IIC发送消息
        private System.Collections.Generic.Dictionary<int, AccurateTimer> _periodIICMessageTimerDic = new System.Collections.Generic.Dictionary<int, AccurateTimer>();
        /// <summary>
        /// 用于存放周期性发送的IIC消息
        /// </summary>
        public System.Collections.Generic.Dictionary<int, icsSpyMessage> _periodIICMessageDic = new System.Collections.Generic.Dictionary<int, icsSpyMessage>();
        /// <summary>
        /// Same role for IIC payloads above eight bytes, keyed by (address &lt;&lt; 16) | command.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, GCHandle> _periodIICMessageDataGchandleDic = new System.Collections.Generic.Dictionary<int, GCHandle>();

        //用于LIN主机发送表头变量
        /// <summary>
        /// 用于设置想要发送的LIN主机表头
        /// </summary>
        private ObservableCollection<MessageInfo> MessageOC;
        /// <summary>
        /// Loop condition for the LIN thread. StartLinHeaderSchedule sets it true and
        /// StopLinSchedule clears it for devices without their own schedule. One flag serves all
        /// channels.
        /// </summary>
        bool RunFlag = true;

        public NeoDeviceManager()
        {
            MessageOC = new ObservableCollection<MessageInfo>();
        }

        /// <summary>
        /// The finalizer disposes every CAN/LIN timer before freeing the handles in the state and
        /// data dictionaries, so no timer is left pointing at a released buffer.
        /// </summary>
        ~NeoDeviceManager()
        {
            //停止以下所有线程
            foreach (AccurateTimer tmpTimer in _periodMessageTimerDic.Values)
            {
                tmpTimer.Dispose();
            }
            _periodMessageTimerDic.Clear();
            _periodMessageDic.Clear();
            foreach (GCHandle gchandle in _periodMessageStateGchandleDic.Values)
            {
                gchandle.Free();
            }
            _periodMessageStateGchandleDic.Clear();
            foreach (GCHandle gchandle in _periodMessageDataGchandleDic.Values)
            {
                gchandle.Free();
            }
            _periodMessageDataGchandleDic.Clear();
        }

        public ObservableCollection<FendarenNeoDevice> NeoDeviceCol
        {
            get { return _neoDeviceCol; }
            set { _neoDeviceCol = value; }
        }

        public int DeviceNums
        {
            // Counts the live collection through LINQ. RefreshDevice clears and refills it, so the
            // value can change while a refresh is running.
            get { return _neoDeviceCol.Count(); }
        }

        /// <summary>
        /// Called from the CAN and CAN FD timer callbacks with the key just before each send, while
        /// the message dictionary is locked. The send reads the dictionary entry after this
        /// returns, so any update it makes to _periodMessageDic for that key is what goes out.
        /// </summary>
        public Action<int> CycHandler { get; set; }
        /// <summary>
        /// Called only when CycHandler is also set, and after it. It receives a new array copied
        /// from Data1 to Data8 of the stored message, so writing into that array does not change
        /// the message.
        /// </summary>
        public Action<int,byte[]> CycHandler_GetChecksum { get; set; }

        public Func<int,byte[],bool> CycHandler_CheckCrc { get; set; }

        public Func<int,byte[],byte> CanHandler_CheckCrc { get; set; }
        /// <summary>
        /// Given a LIN ID and the bytes B0 to B7, returns the bytes to send. Callers copy back
        /// indexes 0 to 7, so the returned array must hold at least eight entries.
        /// </summary>
        public Func<int, byte[], byte[]> LinHandler_CRC { get; set; }

        public ObservableCollection<FendarenNeoDevice> CurDevice
        {
            get { return _curDevice; }
            set
            {
                _curDevice = value;
            }
        }

        /// <summary>
        /// 打开所有设备信道
        /// </summary>
        /// <returns></returns>
        public Int32 RefreshDevice()
        {
            Int32 result = 0;
            //打开所有的设备
            Int32 devCount = 1;
            FendarenNeoDevice neoDevice = null;
            // Buffer of 255 default entries for the native search to fill. The loop afterwards
            // treats devCount, passed by reference, as the number of filled entries.
            WelreTia.StructDefine.NeoDevice[] ndNeoToOpen = Enumerable.Repeat(default(WelreTia.StructDefine.NeoDevice), 255).ToArray();
            Thread.Sleep(1);
            // Existing device objects are disposed before the collection is emptied, so a refresh
            // releases every previously listed device. CurDevice users see an empty list until new
            // devices are added.
            foreach (FendarenNeoDevice tmpFendarenNeoDevice in _neoDeviceCol)
            {
                tmpFendarenNeoDevice.Dispose();
            }
            _dispatcher.Invoke(() => { _neoDeviceCol.Clear(); });
            IceNeo_dllimport IceNeo = new IceNeo_dllimport();
            // Only a result equal to True.TRUE adds devices. On any other value the collection
            // stays empty and CurDevice is not reassigned.
            result = IceNeo.icsneoFindNeoDevices(uint.MaxValue, ref ndNeoToOpen, ref devCount);
            if (result == (Int32) True.TRUE)
            {
                //不添加此语句会抛出异常：此类型的 CollectionView 不支持从 thread“0x2540”(MTA) 对其 SourceCollection 进行的更改
                Action tmpAction = null;
                for (int i = 0; i < devCount; i++)
                {
                    // The lambda is built once and reused, and it reads the loop variable i when
                    // it runs. Dispatcher.Invoke waits for the lambda to finish, so each call sees
                    // the current i and entry i of ndNeoToOpen becomes the i-th device.
                    _dispatcher.Invoke(tmpAction ?? (tmpAction = () =>
                    {
                        neoDevice = new FendarenNeoDevice(ndNeoToOpen[i]);
                        _neoDeviceCol.Add(neoDevice);
                    }));
                }
                // CurDevice is set to the same collection object, so later clears and adds through
                // NeoDeviceCol show up in CurDevice too.
                if (devCount != 0)
                    _dispatcher.Invoke(() => { CurDevice = _neoDeviceCol; });
            }
            // Returns 1 whatever the native result was. DeviceNums shows whether anything was
            // found.
            return 1;
        }

        public FendarenNeoDevice GetDeviceByIndex(int Index)
        {
            // An index at or past the end gives null instead of an exception. A negative index
            // still reaches the collection indexer, which throws ArgumentOutOfRangeException.
            return Index >= _neoDeviceCol.Count() ? null : _neoDeviceCol[Index];
        }

        /// <summary>
        /// 清除当前设备信道的接收消息
        /// </summary>
        public void ClearCurDeviceMsgItems()
        {
            // Does nothing until CurDevice has been set.
            if (_curDevice != null)
            {
                foreach (FendarenNeoDevice tmpFendarenNeoDevice in _curDevice)
                {
                    tmpFendarenNeoDevice.ClearMessage();
                }
            }
        }
        public void ClearCurDeviceMsgItems(FendarenNeoDevice _cd)
        {
            // No null check here, so a null device throws NullReferenceException.
            _cd.ClearMessage();
        }

        /// <summary>
        ///     停止周期性消息发送。如果在指定的周期内，发现周期性消息无法发送，请使用该解决方案。
        /// </summary>
        /// <param name="ArbIDOrHeader"></param>
        public void StopPeriodMessage(int ArbIDOrHeader)
        {
            //在周期性发送某个CAN Or LIN Id时，如果提前停止了发送，再发送这个相同的发送ID会发送不出来
            {
                // An unknown key returns at once without touching any dictionary, so calling this
                // twice, or for a key that was never started, does nothing.
                if (_periodMessageTimerDic.ContainsKey(ArbIDOrHeader))
                {
                    //先发送完这个消息后 停止发送
                    _periodStopId = ArbIDOrHeader;
                    // The flag is written under the same lock the timer callback takes, so the
                    // callback sees either the old value or true.
                    lock (_periodMessageDic)
                    {
                        if (_periodMessageStopFlagDic.ContainsKey(ArbIDOrHeader))
                        {
                            _periodMessageStopFlagDic[ArbIDOrHeader] = true;
                        }
                        else
                        {
                            _periodMessageStopFlagDic.Add(ArbIDOrHeader, true);
                        }
                    }
                    //等待周期定时器发送完此消息或15000毫秒超时
                    _periodStopSendMsgEvent.WaitOne(15000);//如果CAN总线超载了，可能一直等不到发送的信号 _isWaittingPeriodStop为false退出程序
                    // The handshake runs in two callbacks. The first one for this key sends the
                    // frame, sees the flag, sets _isWaittingPeriodStop, reprograms its timer with
                    // (Period, 0) and clears the flag. The next one sends once more, finds the
                    // flag cleared and the waiting state for this key, and sets the event, which
                    // ends the wait above. If nothing arrives within 15000 ms, teardown goes ahead
                    // anyway.
                    _isWaittingPeriodStop = false;
                    // The timer is disposed before its dictionary entries are removed. A callback
                    // that runs after the removal below finds no message for the key and returns
                    // without sending.
                    _periodMessageTimerDic[ArbIDOrHeader].Dispose();
                    lock (_periodMessageDic)
                    {
                        _periodMessageTimerDic.Remove(ArbIDOrHeader);
                        _periodMessageDic.Remove(ArbIDOrHeader);
                        _periodMessageStopFlagDic.Remove(ArbIDOrHeader);
                    }
                    _periodLinMessageDic.Remove(ArbIDOrHeader);
                    // Pinned buffers are freed only after the timer and the message are gone, so
                    // no remaining entry refers to the released array.
                    if (_periodMessageStateGchandleDic.ContainsKey(ArbIDOrHeader))
                    {
                        _periodMessageStateGchandleDic[ArbIDOrHeader].Free();
                        _periodMessageStateGchandleDic.Remove(ArbIDOrHeader);
                    }
                    if (_periodMessageDataGchandleDic.ContainsKey(ArbIDOrHeader))
                    {
                        _periodMessageDataGchandleDic[ArbIDOrHeader].Free();
                        _periodMessageDataGchandleDic.Remove(ArbIDOrHeader);
                    }
                    Thread.Sleep(10);
                }
            }
        }


        /// <summary>
        ///     停止周期性消息发送。如果在指定的周期内，发现周期性消息无法发送，请使用该解决方案。
        /// </summary>
        /// <param name="ArbIDOrHeader"></param>
        public void StopPeriodIICMessage(int ArbIDOrHeader,byte AddrId)
        {
            // Builds the same combined key as StartPeriodIICMessageString, with the address in
            // bits 16 to 23 and the command in the low 16 bits. For example, AddrId 0x50 with
            // command 0x0012 gives 0x500012. This method does not mask the command, so it must be
            // passed already reduced to 16 bits.
            int _id = (AddrId << 16 )| ArbIDOrHeader;
            //在周期性发送某个CAN Or LIN Id时，如果提前停止了发送，再发送这个相同的发送ID会发送不出来
            {
                // Same two-step handshake as StopPeriodMessage, run against the IIC dictionaries
                // and the IIC lock. The IIC callback consumes the flag and signals the shared
                // event in the same way.
                if (_periodIICMessageTimerDic.ContainsKey(_id))
                {
                    //先发送完这个消息后 停止发送
                    _periodStopId = _id;
                    lock (_periodIICMessageDic)
                    {
                        if (_periodIICMessageStopFlagDic.ContainsKey(_id))
                        {
                            _periodIICMessageStopFlagDic[_id] = true;
                        }
                        else
                        {
                            _periodIICMessageStopFlagDic.Add(_id, true);
                        }
                    }
                    //等待周期定时器发送完此消息或15000毫秒超时
                    _periodStopSendMsgEvent.WaitOne(15000);//如果CAN总线超载了，可能一直等不到发送的信号 _isWaittingPeriodStop为false退出程序
                    _isWaittingPeriodStop = false;
                    _periodIICMessageTimerDic[_id].Dispose();
                    lock (_periodIICMessageDic)
                    {
                        _periodIICMessageTimerDic.Remove(_id);
                        _periodIICMessageDic.Remove(_id);
                        _periodIICMessageStopFlagDic.Remove(_id);
                    }
                    // IIC keys only have a data handle, and payloads of eight bytes or fewer have
                    // none, so the lookup comes first.
                    if (_periodIICMessageDataGchandleDic.ContainsKey(_id))
                    {
                        _periodIICMessageDataGchandleDic[_id].Free();
                        _periodIICMessageDataGchandleDic.Remove(_id);
                    }
                    Thread.Sleep(10);
                }
            }
        }

        /// <summary>
        /// 停止所有周期性消息发送
        /// </summary>
        public void StopAllPeriodMessage()
        {
            int tmpArbIDOrHeader;
            GCHandle tmpGCHandle;
            // Timers are disposed directly, without the stop handshake, so no final send is waited
            // for. Every timer is torn down before any pinned buffer is freed.
            foreach (var tmpArbIDOrHeader_1 in _periodMessageTimerDic.Keys)
            {
                tmpArbIDOrHeader = tmpArbIDOrHeader_1;
                _periodMessageTimerDic[tmpArbIDOrHeader].Dispose();
            }
            _periodMessageTimerDic.Clear();

            //IIC消息发送
            foreach (var tmpArbIDOrHeader_1 in _periodIICMessageTimerDic.Keys)
            {
                tmpArbIDOrHeader = tmpArbIDOrHeader_1;
                _periodIICMessageTimerDic[tmpArbIDOrHeader].Dispose();
            }
            _periodIICMessageTimerDic.Clear();

            foreach (var tmpGCHandle_1 in _periodMessageStateGchandleDic.Values)
            {
                tmpGCHandle = tmpGCHandle_1;
                tmpGCHandle.Free();
            }

            _periodMessageStateGchandleDic.Clear();
            foreach (var tmpGCHandle_1 in _periodMessageDataGchandleDic.Values)
            {
                tmpGCHandle = tmpGCHandle_1;
                tmpGCHandle.Free();
            }

            _periodMessageDataGchandleDic.Clear();

            foreach (var tmpGCHandle_1 in _periodIICMessageDataGchandleDic.Values)
            {
                tmpGCHandle = tmpGCHandle_1;
                tmpGCHandle.Free();
            }

            _periodIICMessageDataGchandleDic.Clear();
            _periodMessageDic.Clear();
            _periodIICMessageDic.Clear();
            _periodLinMessageDic.Clear();
            _periodIICMessageStopFlagDic.Clear();
            _periodMessageStopFlagDic.Clear();
            // Forces a full garbage collection on the calling thread once all handles are freed
            // and the dictionaries are empty.
            GC.Collect();
        }

        private int ConvertFromHex(string num)
        {
            Int32 ret;
            UInt32 tmp = 0;
            try
            {
                // Parses base-16 text, for example "1A" gives 26. Overflow is recorded and leaves
                // tmp at 0, but a string that is not hex throws FormatException out of this
                // method.
                tmp = Convert.ToUInt32(num, 16);
            }
            catch (OverflowException error)
            {
                ExceptionRecord.RecordException(error);
            }

            // Values from 0x80000000 to 0xFFFFFFFF do not fit Int32, so Convert.ToInt32 throws
            // OverflowException here, outside the try block.
            ret = Convert.ToInt32(tmp);
            return ret;
        }

        private Byte GetProtectedIDFromID(byte ID)
        {
            // Splits ID into its eight bits, with bit k stored in IDAreArray[k]. Only input bits 0
            // to 5 matter, because bits 6 and 7 are overwritten below.
            var IDAreArray = new bool[8];
            for (var tmpInt = 0; tmpInt <= 7; tmpInt++)
            {
                var tmpDouble = Math.Pow(2, tmpInt);
                IDAreArray[tmpInt] = (ID & Convert.ToInt32(tmpDouble)) != 0;
            }
            // LIN protected-identifier parity. P0 in bit 6 is ID0 xor ID1 xor ID2 xor ID4, and P1
            // in bit 7 is the inverse of ID1 xor ID3 xor ID4 xor ID5. For example, 0x01 gives P0 =
            // 1 and P1 = 1, so the result is 0xC1, while 0x3C gives P0 = 0 and P1 = 0 and stays
            // 0x3C.
            IDAreArray[6] = IDAreArray[0] ^ IDAreArray[1] ^ IDAreArray[2] ^ IDAreArray[4];
            IDAreArray[7] = !(IDAreArray[1] ^ IDAreArray[3] ^ IDAreArray[4] ^ IDAreArray[5]);
            var lTotalValue = 0;
            // Reassembles the bits with weight 2^k. The total is at most 255, so Convert.ToByte
            // cannot overflow.
            for (var tmpInt = 0; tmpInt <= 7; tmpInt++)
            {
                lTotalValue = lTotalValue + Convert.ToByte(IDAreArray[tmpInt]) * Convert.ToInt32(Math.Pow(2, tmpInt));
            }
            var pid = Convert.ToByte(lTotalValue);
            return pid;
        }

        public struct tmpObject
        {
            public object tmp1;
            public object tmp2;
            public object tmp3;
        }

        /// <summary>
        ///     将指定的数值承载在Byte型的数据中
        /// </summary>
        /// <param name="ArbIDOrHeader">数据标识符或头部</param>
        /// <param name="Data1">数据部分第一个数</param>
        /// <param name="Data2">数据部分第二个数</param>
        /// <param name="Data3">数据部分第三个数</param>
        /// <param name="Data4">数据部分第四个数</param>
        /// <param name="Data5">数据部分第五个数</param>
        /// <param name="Data6">数据部分第六个数</param>
        /// <param name="Data7">数据部分第七个数</param>
        /// <param name="Data8">数据部分第八个数</param>
        /// <param name="ExtraBytes">该数组里面的数将跟在Data8后面</param>
        /// <param name="NumberBytesData">指定报文长度（转换后）,这里会考虑外层传入的NumberBytesData是按String传入还是用Num传入</param>
        /// <param name="Period">周期</param>
        /// <param name="Islintype">是否为LIN协议</param>
        /// <param name="Iscanfd">是否为CanFD协议</param>
        /// <param name="CanChannle">必须为CAN1 Can2 Lin1类型，在FireConfigMode的NetstrCan中未进行大小写转换</param>
        public void StartPeriodMessage(int ArbIDOrHeader, byte Data1, byte Data2, byte Data3, byte Data4, byte Data5,
            byte Data6, byte Data7, byte Data8, byte[] ExtraBytes, byte NumberBytesData, int Period, bool Islintype = false, bool Iscanfd = false, string CanChannle = "CAN1")
        {
            Byte net = default(Byte);
            // The channel name picks both the device and the network id through FireConfigMode.
            // The new timer's callback captures this _cd, net and Period, so a key keeps sending
            // on the device resolved when it was first started, even if later restarts name
            // another channel.
            FendarenNeoDevice _cd = FireConfigMode.instance.NetstrCan(CanChannle, ref net).CurDevice;
            // A negative int has bit 31 set, and that bit is cleared before use. For example,
            // 0x80000123 is stored, sent and keyed as 0x123, so StopPeriodMessage must be called
            // with the cleared value.
            if ((ArbIDOrHeader & 0x80000000) == 0x80000000)
            {
                ArbIDOrHeader = ArbIDOrHeader & 0x7FFFFFFF;//消掉第1位，只保留后续数值
            }

            icsSpyMessage TransmitMessage = new icsSpyMessage();
            TransmitMessage.ArbIDOrHeader = ArbIDOrHeader;

            GCHandle oldDataHandle = default(GCHandle);
            // For CAN FD without LIN, the requested count indexes Canfd_Dlc and the entry found
            // there becomes the frame length. The table has 65 entries, so a request above 64
            // throws IndexOutOfRangeException. Every other case keeps the requested count, capped
            // at 8.
            if (Islintype == false && Iscanfd == true)
            {
                byte[] Canfd_Dlc = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 12, 12, 12, 12, 16, 16, 16, 16, 20, 20, 20, 20, 24, 24, 24, 24, 32, 32, 32, 32, 32, 32, 32, 32, 48, 48, 48, 48, 48, 48, 48, 48, 48, 48, 48, 48, 48, 48, 48, 48, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64 };
                TransmitMessage.NumberBytesData = (byte)Canfd_Dlc[NumberBytesData];
            }
            else 
            {
                if (NumberBytesData > 8)
                    TransmitMessage.NumberBytesData = 8;
                else
                    TransmitMessage.NumberBytesData = (byte)NumberBytesData;
            }

            // This test uses the requested count, not the table length. LIN, classic CAN and
            // requests of up to 8 bytes go inline in Data1 to Data8. Anything else goes into a
            // separate pinned array exactly as long as the table length.
            if (NumberBytesData <= 8 || Islintype || Iscanfd == false)
            {
                TransmitMessage.Data1 = Data1;
                TransmitMessage.Data2 = Data2;
                TransmitMessage.Data3 = Data3;
                TransmitMessage.Data4 = Data4;
                TransmitMessage.Data5 = Data5;
                TransmitMessage.Data6 = Data6;
                TransmitMessage.Data7 = Data7;
                TransmitMessage.Data8 = Data8;
            }
            else
            {
                TransmitMessage.ExtraDataPtrEnabled = 1;
                byte[] DataArry = new byte[TransmitMessage.NumberBytesData];
                DataArry[0] = Data1;
                DataArry[1] = Data2;
                DataArry[2] = Data3;
                DataArry[3] = Data4;
                DataArry[4] = Data5;
                DataArry[5] = Data6;
                DataArry[6] = Data7;
                DataArry[7] = Data8;
                // Bytes from index 8 onward come from ExtraBytes in order, and the rest are zero.
                // For example, with table length L and two extra bytes, slots 8 and 9 take them
                // and slots 10 to L-1 are zero. A null ExtraBytes gives all zeros.
                for (var i = 8; i < TransmitMessage.NumberBytesData; i++)
                {
                    if (ExtraBytes != null && (i - 8) < ExtraBytes.Length)
                        DataArry[i] = ExtraBytes[i - 8];
                    else
                        DataArry[i] = 0;
                }

                // Pinned so the address stored in iExtraDataPtr stays valid while the native send
                // reads it on every tick. The handle stays in _periodMessageDataGchandleDic until
                // it is replaced or stopped.
                var gcHandleWay = GCHandle.Alloc(DataArry, GCHandleType.Pinned);

                TransmitMessage.iExtraDataPtr = gcHandleWay.AddrOfPinnedObject();
                // A restart with the same ID frees the old pinned buffer once the new message is
                // stored, so each ID owns at most one data handle.
                if (_periodMessageDataGchandleDic.ContainsKey(TransmitMessage.ArbIDOrHeader))
                {
                    oldDataHandle = _periodMessageDataGchandleDic[TransmitMessage.ArbIDOrHeader];
                    _periodMessageDataGchandleDic[TransmitMessage.ArbIDOrHeader] = gcHandleWay;
                }
                else
                {
                    _periodMessageDataGchandleDic.Add(TransmitMessage.ArbIDOrHeader, gcHandleWay);
                }
            }

            TransmitMessage.NetworkID = net;
            // LIN takes precedence over the CAN FD flag when both are set, matching the length
            // rule above, which also caps LIN at 8.
            if (Islintype == true)
                TransmitMessage.Protocol = (sbyte)eProtocol.LIN;
            else 
            {
                if(Iscanfd == false)
                    TransmitMessage.Protocol = (sbyte)eProtocol.CAN;
                else
                    TransmitMessage.Protocol = (sbyte)eProtocol.CANFD;
            }

            // The new message replaces the old one under the lock the callback uses, so the next
            // tick of an existing timer sends the new bytes.
            if (_periodMessageDic.ContainsKey(ArbIDOrHeader))
            {
                lock(_periodMessageDic)
                {
                    _periodMessageDic[ArbIDOrHeader] = TransmitMessage;
                }
            }
            else
            {
                lock (_periodMessageDic)
                {
                    _periodMessageDic.Add(ArbIDOrHeader, TransmitMessage);
                }
            }
            if (oldDataHandle.IsAllocated)
                oldDataHandle.Free();

            // Arms the start handshake. The first callback that sends this key after this point
            // sets the event, so the wait below normally returns after that first send, or after
            // one Period if no send happens.
            _periodStopId = ArbIDOrHeader;
            _isWaittingPeriodStop = true;

            // Restart path: the message is stored again and the existing timer is reprogrammed
            // with (0, Period), the same values used at creation, using the new Period. Its
            // callback still holds the Period of the first start and uses it when handling a stop
            // request.
            if (_periodMessageTimerDic.ContainsKey(ArbIDOrHeader))
            {
                lock (_periodMessageDic)
                {
                    _periodMessageDic[ArbIDOrHeader] = TransmitMessage; //按ID重新给_periodMessageDic赋值
                }
                _periodMessageTimerDic[ArbIDOrHeader].ChangeAccurateTimer(0, (uint)Period);
            }
            else
            {
                lock (_periodMessageDic)
                {
                    // The new timer gets the key as its state, and the callback reads the key back
                    // as an int from the pointer argument it receives.
                    _periodMessageTimerDic.Add(ArbIDOrHeader, new AccurateTimer(delegate (IntPtr Object, bool timerOrWaitFired)
                    {
                        var HeaderData = (int)Marshal.PtrToStructure(Object, typeof(int));

                        // Everything below runs in the timer callback with the dictionary locked,
                        // including CycHandler, CycHandler_GetChecksum and the transmit call.
                        lock (_periodMessageDic)
                        {
                            // A key removed by a stop is skipped here, so a late callback sends
                            // nothing.
                            if (_periodMessageDic.ContainsKey(HeaderData))
                            {
                                // Sending is skipped while no device list exists or the captured
                                // device is not open. The timer keeps firing and sending resumes
                                // once OpenFlag is true again.
                                if (CurDevice == null || !_cd.OpenFlag)
                                { return; }
                                if (CycHandler != null)
                                {
                                    CycHandler(HeaderData);
                                    if (CycHandler_GetChecksum != null)
                                    {
                                        var data_array = new byte[]
                                        {
                                            _periodMessageDic[HeaderData].Data1, _periodMessageDic[HeaderData].Data2,
                                            _periodMessageDic[HeaderData].Data3, _periodMessageDic[HeaderData].Data4,
                                            _periodMessageDic[HeaderData].Data5, _periodMessageDic[HeaderData].Data6,
                                            _periodMessageDic[HeaderData].Data7, _periodMessageDic[HeaderData].Data8
                                        };
                                        CycHandler_GetChecksum(HeaderData, data_array);
                                    }
                                }
                                // The message is read from the dictionary after the handlers ran,
                                // so any change they made to this key's entry is what gets sent.
                                _cd.TxMessages(_periodMessageDic[HeaderData], 1, false, (eNetWorkID)net, false, false, false, false, false);
                                // First half of the stop handshake started by StopPeriodMessage.
                                // Resetting the flag sends the next callback into the else branch,
                                // which releases the waiter.
                                if (_periodMessageStopFlagDic.ContainsKey(HeaderData) && _periodMessageStopFlagDic[HeaderData])
                                {
                                    _isWaittingPeriodStop = true;
                                    _periodMessageTimerDic[HeaderData].ChangeAccurateTimer((uint)Period, 0);
                                    _periodMessageStopFlagDic[HeaderData] = false;
                                }
                                else if (_isWaittingPeriodStop && _periodStopId == HeaderData)
                                {
                                    _periodStopSendMsgEvent.Set();
                                    _isWaittingPeriodStop = false;
                                }

                            }
                        }
                    }, ArbIDOrHeader, 0, (uint)Period));
                }
            }
            // Blocks the caller for at most one Period, then 10 ms more. Clearing the waiting
            // state afterwards stops a later callback for this key from leaving the auto-reset
            // event signalled for the next, unrelated wait.
            _periodStopSendMsgEvent.WaitOne(Period);
            Thread.Sleep(10);
            _isWaittingPeriodStop = false;
        }

        /// <summary>
        /// 将指定的数值承载在Byte型的数据中,使用该函数代替传统的循环定时发送 2021-02-07
        /// </summary>
        /// <param name="ArbIDOrHeader">数据标识符或头部</param>
        /// <param name="datastring">使用空格分隔的数字字符串  01 02 03 </param>
        /// <param name="NumberBytesData">指定报文长度（转换后）,这里会考虑外层传入的NumberBytesData是按String传入还是用Num传入</param>
        /// <param name="Period">周期</param>
        public void StartPeriodCANFDMessageString(int ArbIDOrHeader, string datastring, byte NumberBytesData, int Period, string CanChannle = "CAN1")
        {
            Byte net = default(Byte);
            // Channel resolution and key masking work as in StartPeriodMessage, but this method
            // always sends CAN FD.
            FendarenNeoDevice _cd = FireConfigMode.instance.NetstrCan(CanChannle, ref net).CurDevice;
            if ((ArbIDOrHeader & 0x80000000) == 0x80000000)
            {
                ArbIDOrHeader = ArbIDOrHeader & 0x7FFFFFFF;//消掉第1位，只保留后续数值
            }


            icsSpyMessage TransmitMessage = new icsSpyMessage();

            TransmitMessage.ArbIDOrHeader = ArbIDOrHeader;
            TransmitMessage.Protocol = (sbyte)eProtocol.CANFD;

            byte[] Canfd_Dlc = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 12, 12, 12, 12, 16, 16, 16, 16, 20, 20, 20, 20, 24, 24, 24, 24, 32, 32, 32, 32, 32, 32, 32, 32, 48, 48, 48, 48, 48, 48, 48, 48, 48, 48, 48, 48, 48, 48, 48, 48, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64, 64 };
            // Uses the same 65-entry table lookup, so a NumberBytesData above 64 throws
            // IndexOutOfRangeException.
            TransmitMessage.NumberBytesData = (byte)Canfd_Dlc[NumberBytesData];

            // Tokens are split on single spaces, empty ones are dropped, and each is read as hex,
            // so "01 0a FF" gives 0x01, 0x0A and 0xFF. A token that is not hex or exceeds FF makes
            // Byte.Parse throw. Tokens past the frame length are ignored, and missing ones stay 0.
            var tmpDataString = datastring.Split(new String[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            // At least 8 bytes long, so the inline branch can read DataArry[0] to DataArry[7] even
            // for short frames.
            byte[] DataArry = new byte[Math.Max(TransmitMessage.NumberBytesData,8)] ;
            for (var i = 0; i < TransmitMessage.NumberBytesData; i++)
            {
                if (i < tmpDataString.Length)
                    DataArry[i] = Byte.Parse(tmpDataString[i], System.Globalization.NumberStyles.AllowHexSpecifier);
            }



            // Here the branch follows the table length, whereas StartPeriodMessage tests the
            // requested count.
            if (TransmitMessage.NumberBytesData <= 8)
            {
                TransmitMessage.Data1 = DataArry[0];
                TransmitMessage.Data2 = DataArry[1];
                TransmitMessage.Data3 = DataArry[2];
                TransmitMessage.Data4 = DataArry[3];
                TransmitMessage.Data5 = DataArry[4];
                TransmitMessage.Data6 = DataArry[5];
                TransmitMessage.Data7 = DataArry[6];
                TransmitMessage.Data8 = DataArry[7];
            }
            else
            {
                TransmitMessage.ExtraDataPtrEnabled = 1;
                // For frames over 8 bytes, the whole array, including its first eight bytes, is
                // sent through the pinned pointer, and Data1 to Data8 are not assigned.
                var gcHandleWay = GCHandle.Alloc(DataArry, GCHandleType.Pinned);

                TransmitMessage.iExtraDataPtr = gcHandleWay.AddrOfPinnedObject();
                if (_periodMessageDataGchandleDic.ContainsKey(TransmitMessage.ArbIDOrHeader))
                {
                    _periodMessageDataGchandleDic[TransmitMessage.ArbIDOrHeader].Free();
                    _periodMessageDataGchandleDic[TransmitMessage.ArbIDOrHeader] = gcHandleWay;
                }
                else
                {
                    _periodMessageDataGchandleDic.Add(TransmitMessage.ArbIDOrHeader, gcHandleWay);
                }
            }

            TransmitMessage.NetworkID = net;
            if (_periodMessageDic.ContainsKey(ArbIDOrHeader))
            {
                lock (_periodMessageDic)
                {
                    _periodMessageDic[ArbIDOrHeader] = TransmitMessage;
                }
            }
            else
            {
                lock (_periodMessageDic)
                {
                    _periodMessageDic.Add(ArbIDOrHeader, TransmitMessage);
                }
            }

            _periodStopId = ArbIDOrHeader;
            _isWaittingPeriodStop = true;

            // Restart handling and the callback match StartPeriodMessage. The callback differs
            // only in the final argument it passes to TxMessages.
            if (_periodMessageTimerDic.ContainsKey(ArbIDOrHeader))
            {
                lock (_periodMessageDic)
                {
                    _periodMessageDic[ArbIDOrHeader] = TransmitMessage; //按ID重新给_periodMessageDic赋值
                }
                _periodMessageTimerDic[ArbIDOrHeader].ChangeAccurateTimer(0, (uint)Period);
            }
            else
            {
                lock (_periodMessageDic)
                {
                    _periodMessageTimerDic.Add(ArbIDOrHeader, new AccurateTimer(delegate (IntPtr Object, bool timerOrWaitFired)
                    {
                        var HeaderData = (int)Marshal.PtrToStructure(Object, typeof(int));

                        lock (_periodMessageDic)
                        {
                            if (_periodMessageDic.ContainsKey(HeaderData))
                            {
                                if (CurDevice == null || !_cd.OpenFlag)
                                { return; }
                                if (CycHandler != null)
                                {
                                    CycHandler(HeaderData);
                                    if (CycHandler_GetChecksum != null)
                                    {
                                        var data_array = new byte[]
                                        {
                                            _periodMessageDic[HeaderData].Data1, _periodMessageDic[HeaderData].Data2,
                                            _periodMessageDic[HeaderData].Data3, _periodMessageDic[HeaderData].Data4,
                                            _periodMessageDic[HeaderData].Data5, _periodMessageDic[HeaderData].Data6,
                                            _periodMessageDic[HeaderData].Data7, _periodMessageDic[HeaderData].Data8
                                        };
                                        CycHandler_GetChecksum(HeaderData, data_array);
                                    }
                                }
                                _cd.TxMessages(_periodMessageDic[HeaderData], 1, false, (eNetWorkID)net, false, false, false, false, true);
                                if (_periodMessageStopFlagDic.ContainsKey(HeaderData) && _periodMessageStopFlagDic[HeaderData])
                                {
                                    _isWaittingPeriodStop = true;
                                    _periodMessageTimerDic[HeaderData].ChangeAccurateTimer((uint)Period, 0);
                                    _periodMessageStopFlagDic[HeaderData] = false;
                                }
                                else if (_isWaittingPeriodStop && _periodStopId == HeaderData)
                                {
                                    _periodStopSendMsgEvent.Set();
                                    _isWaittingPeriodStop = false;
                                }

                            }
                        }
                    }, ArbIDOrHeader, 0, (uint)Period));
                }
            }
            // Same bounded start wait as StartPeriodMessage.
            _periodStopSendMsgEvent.WaitOne(Period);
            Thread.Sleep(10);
            _isWaittingPeriodStop = false;
        }

        public void StartPeriodIICMessageString(byte AddressID, int CommandID, string datastring, int Period, string IICChannle = "IIC1")
        {
            // The IIC channel name selects only the device. The network id field is filled with
            // the address instead.
            FendarenNeoDevice _cd = FireConfigMode.instance.NetstrIIC(IICChannle).CurDevice;
            // Commands above 0xFFFF keep only their low 16 bits, for example 0x12345 becomes
            // 0x2345, which leaves bits 16 to 23 of the key free for the address.
            if(CommandID > 0xffff)
            {
                CommandID = CommandID & 0x0000ffff;//只保留第1两个字节，只保留后续数值
            }
            // Combined key: for example, address 0x50 with command 0x0012 gives 0x500012.
            // StopPeriodIICMessage rebuilds it the same way.
            int HeaderData = CommandID | ( (int) AddressID << 16);
            icsSpyMessage TransmitMessage = new icsSpyMessage();

            TransmitMessage.ArbIDOrHeader = CommandID;
            TransmitMessage.NetworkID = (byte)AddressID;
            TransmitMessage.Protocol = (sbyte)eProtocol.IIC;

            //得到字符串中数据个数
            var tmpDataString = datastring.Split(new String[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            var num = tmpDataString.Length;
            // The token count is split across two byte fields: 300 tokens (0x12C) give
            // NumberBytesData 0x2C and NumberBytesHeader 0x01. Counts of 65536 or more lose their
            // upper bits.
            TransmitMessage.NumberBytesData = (byte)num; //低8位为实际数据长度 高8位为整包数据长度
            TransmitMessage.NumberBytesHeader = (byte)(num >> 8);

            // At least 8 bytes long so the inline copy below works. An empty string gives num 0
            // and eight zero data bytes.
            byte[] DataArry = new byte[Math.Max(num,8)];
            for (var i = 0; i < num; i++)
            {
                if(i < tmpDataString.Length)
                    DataArry[i] = Byte.Parse(tmpDataString[i], System.Globalization.NumberStyles.AllowHexSpecifier);
            }

            // Up to 8 bytes travel inline. Longer payloads are pinned and sent by pointer, with
            // one handle per combined key.
            if(num <= 8)
            {
                TransmitMessage.Data1 = DataArry[0];
                TransmitMessage.Data2 = DataArry[1];
                TransmitMessage.Data3 = DataArry[2];
                TransmitMessage.Data4 = DataArry[3];
                TransmitMessage.Data5 = DataArry[4];
                TransmitMessage.Data6 = DataArry[5];
                TransmitMessage.Data7 = DataArry[6];
                TransmitMessage.Data8 = DataArry[7];
            }
            else
            {
                TransmitMessage.ExtraDataPtrEnabled = 1;
                var gcHandleWay = GCHandle.Alloc(DataArry, GCHandleType.Pinned);

                TransmitMessage.iExtraDataPtr = gcHandleWay.AddrOfPinnedObject();
                if (_periodIICMessageDataGchandleDic.ContainsKey(HeaderData))
                {
                    _periodIICMessageDataGchandleDic[HeaderData].Free();
                    _periodIICMessageDataGchandleDic[HeaderData] = gcHandleWay;
                }
                else
                {
                    _periodIICMessageDataGchandleDic.Add(HeaderData, gcHandleWay);
                }
            }


            lock (_periodIICMessageDic)
            {
                if (_periodIICMessageDic.ContainsKey(HeaderData))
                {
                    _periodIICMessageDic[HeaderData] = TransmitMessage;
                }
                else
                {
                    _periodIICMessageDic.Add(HeaderData, TransmitMessage);
                }
            }


            // Arms the same shared start handshake as the CAN path, using the combined key.
            _periodStopId = HeaderData;
            _isWaittingPeriodStop = true;

            if (_periodIICMessageTimerDic.ContainsKey(HeaderData))
            {
                lock (_periodIICMessageDic)
                {
                    _periodIICMessageDic[HeaderData] = TransmitMessage; //按ID重新给_periodIICMessageDic赋值
                }

                _periodIICMessageTimerDic[HeaderData].ChangeAccurateTimer(0, (uint)Period);
            }
            else
            {
                lock (_periodIICMessageDic)
                {
                    _periodIICMessageTimerDic.Add(HeaderData, new AccurateTimer(delegate (IntPtr Object, bool timerOrWaitFired)
                    {
                        // The IIC callback runs no CycHandler hooks. It checks that the key is
                        // present and the device is open, sends, and then runs the same stop and
                        // start handshake against the IIC flag dictionary.
                        var tmpHeaderData = (int)Marshal.PtrToStructure(Object, typeof(int));
                        lock (_periodIICMessageDic)
                        {
                            if (_periodIICMessageDic.ContainsKey(tmpHeaderData))
                            {
                                if (CurDevice == null || !_cd.OpenFlag)
                                { return; }
                                _cd.TxIICMessages(_periodIICMessageDic[tmpHeaderData], false, false);

                                if (_periodIICMessageStopFlagDic.ContainsKey(tmpHeaderData) && _periodIICMessageStopFlagDic[tmpHeaderData])
                                {
                                    _isWaittingPeriodStop = true;
                                    _periodIICMessageTimerDic[tmpHeaderData].ChangeAccurateTimer((uint)Period, 0);
                                    _periodIICMessageStopFlagDic[tmpHeaderData] = false;
                                }
                                else if (_isWaittingPeriodStop && _periodStopId == tmpHeaderData)
                                {
                                    _periodStopSendMsgEvent.Set();
                                    _isWaittingPeriodStop = false;
                                }

                            }
                        }
                    }, HeaderData, 0, (uint)Period));
                }
            }
            _periodStopSendMsgEvent.WaitOne(Period);
            Thread.Sleep(10);
            _isWaittingPeriodStop = false;
        }


        /// <summary>
        /// 周期发送vector给定函数时候，设置LIN主机ID
        /// </summary>
        /// <param name="STstyle"></param>
        public void StartLinHeaderSchedule(string STstyle,string netstr)
        {
            // Re-arms the loop flag before either branch, so a schedule stopped by StopLinSchedule
            // can be started again.
            RunFlag = true;
            Byte net = new byte();
            // NetstrLin fills net with the network id for the channel name and returns the device
            // to use. Only STstyle "LIN" with DeviceType 2 or 0x400 uses the device's own schedule
            // calls, and every other combination falls through to the loop thread.
            FendarenNeoDevice device = FireConfigMode.instance.NetstrLin(netstr, ref net).CurDevice;
            //vector模式下，直接使用库函数实现定时发送，不在利用线程。（目前只开放了Pcan和Vector）
            if (STstyle.Equals("LIN") && (device.DeviceInfo.DeviceType == 2 || device.DeviceInfo.DeviceType == 0x400))
            {
                // Works on a deep copy, so the CRC rewrite below does not change MessageOC itself.
                ObservableCollection<MessageInfo> msginfo = CopyHelper.DeepCopy<ObservableCollection<MessageInfo>>(MessageOC);
                // The schedule is stopped before it is reprogrammed. If the slot count call
                // returns 0 the method returns, leaving the schedule stopped.
                device.fendarenSetLinScheduleStop(net);
                if (device.fendarenSetLinScheduleCount((byte)msginfo.Count, net) == 0)
                    return;

                // Slots are numbered from 1 in collection order. For each slot the timing, the
                // data (after LinHandler_CRC) and the send ID are set before the schedule is
                // started.
                byte i = 1;//从1开始
                foreach (var item in msginfo)//信道一
                {
                    device.fendarenSetLinScheduleInfo(i, item.ArbId, item.DelayTime, net);
                    if (LinHandler_CRC != null)
                    {
                        var data_array = new byte[] { item.B0, item.B1, item.B2, item.B3, item.B4, item.B5, item.B6, item.B7 };
                        data_array = LinHandler_CRC(item.ArbId, data_array);
                        item.B0 = data_array[0];
                        item.B1 = data_array[1];
                        item.B2 = data_array[2];
                        item.B3 = data_array[3];
                        item.B4 = data_array[4];
                        item.B5 = data_array[5];
                        item.B6 = data_array[6];
                        item.B7 = data_array[7];
                    }
                    device.fendarenSetLinScheduleMsgData(item, (eNetWorkID)net);
                    device.fendarenSetLinScheduleSendID(item.ArbId, net);
                    i++;
                }
                device.fendarenSetLinScheduleStart(net);
            }
            //其他设备模式下
            else
            {
                // Each pass of the loop deep-copies MessageOC, so a list swapped in by
                // ChangeLinHeaderScheduleOc takes effect on the next pass. Within a pass it sends
                // each entry and then sleeps for that entry's DelayTime. The loop ends when
                // RunFlag is cleared or another call has replaced Threads, and in both cases only
                // after the current pass finishes.
                Threads = new Thread(() =>
                {
                    while (RunFlag && Threads == Thread.CurrentThread)
                    {
                        Thread.Sleep(1);
                        ObservableCollection<MessageInfo> msginfo = CopyHelper.DeepCopy<ObservableCollection<MessageInfo>>(MessageOC);
                        foreach (MessageInfo item in msginfo)
                        {
                            if (LinHandler_CRC != null)
                            {
                                var data_array = new byte[] { item.B0, item.B1, item.B2, item.B3, item.B4, item.B5, item.B6, item.B7 };
                                data_array = LinHandler_CRC(item.ArbId, data_array);
                                item.B0 = data_array[0];
                                item.B1 = data_array[1];
                                item.B2 = data_array[2];
                                item.B3 = data_array[3];
                                item.B4 = data_array[4];
                                item.B5 = data_array[5];
                                item.B6 = data_array[6];
                                item.B7 = data_array[7];
                            }
                            // Builds the data as lowercase hex without zero padding, one token per
                            // byte up to Dlc. For example, Dlc 3 with 0x01, 0x0A and 0xFF gives "1
                            // a ff " with a trailing space, and only an eighth byte is added
                            // without one. Dlc 0 gives an empty string.
                            string data = "";
                            if (item.Dlc >= 1) data += Convert.ToString(item.B0, 16) + " ";
                            if (item.Dlc >= 2) data += Convert.ToString(item.B1, 16) + " ";
                            if (item.Dlc >= 3) data += Convert.ToString(item.B2, 16) + " ";
                            if (item.Dlc >= 4) data += Convert.ToString(item.B3, 16) + " ";
                            if (item.Dlc >= 5) data += Convert.ToString(item.B4, 16) + " ";
                            if (item.Dlc >= 6) data += Convert.ToString(item.B5, 16) + " ";
                            if (item.Dlc >= 7) data += Convert.ToString(item.B6, 16) + " ";
                            if (item.Dlc == 8) data += Convert.ToString(item.B7, 16);
                            device.TxMsgString(item.ArbId, data, "00", false, true, true, netstr);
                            Thread.Sleep(item.DelayTime);
                        }
                    }
                });
                Threads.Start();
            }
            // Both branches end by blocking the caller for one full schedule cycle, the sum of all
            // DelayTime values. For example, entries of 10, 20 and 30 give a 60 ms wait.
            ObservableCollection<MessageInfo> msginfo1 = CopyHelper.DeepCopy<ObservableCollection<MessageInfo>>(MessageOC);
            Int32 delayTime = 0;
            foreach(var item in msginfo1)
            {
                delayTime += item.DelayTime;
            }
            Thread.Sleep(delayTime);
            //定时进程开启后，而定义LIN表头进程未关闭，因此设备需要等待一个周期，才可使用。（一个周期内为主机发送）
        }

        public void StopLinSchedule(string netstr)
        {
            Byte net = new byte();
            var device = FireConfigMode.instance.NetstrLin(netstr, ref net).CurDevice;
            // Devices of the schedule-capable types are stopped on the device. For other devices,
            // clearing RunFlag ends the loop thread after its current pass, whatever channel name
            // is given, because the flag is shared.
            if (device.DeviceInfo.DeviceType == 2 || device.DeviceInfo.DeviceType == 0x400)
            {
                device.fendarenSetLinScheduleStop(net);
            }
            else
                RunFlag = false;
        }

        /// <summary>
        /// 定时发送下 改变LIN主机发送ID队列
        /// </summary>
        /// <param name="Messageoc"></param>
        /// <param name="netstr"></param>
        public void ChangeLinHeaderScheduleOc(ObservableCollection<MessageInfo> Messageoc, string netstr)
        {
            eNetWorkID net = eNetWorkID.LIN1;
            FendarenNeoDevice device = FireConfigMode.instance.NetstrLin(netstr, ref net).CurDevice;
            // The caller's collection is deep-copied, so later edits to it do not reach the
            // schedule. The loop thread picks up the new MessageOC on its next pass.
            MessageOC = CopyHelper.DeepCopy<ObservableCollection<MessageInfo>>(Messageoc);
            //vector模式下时，需要对lin主机发送缓冲区进行改变。Vector独有
            if (device != null && (device.DeviceInfo.DeviceType == 2 || device.DeviceInfo.DeviceType == 0x400 ))
            {
                // For the schedule-capable types, the CRC rewrite is applied to the stored
                // MessageOC items themselves, and only each entry's data is pushed to the device.
                // Slot count, timing and send IDs stay as StartLinHeaderSchedule set them.
                foreach (var item in MessageOC)//信道一
                {
                    if (LinHandler_CRC != null)
                    {
                        var data_array = new byte[] { item.B0, item.B1, item.B2, item.B3, item.B4, item.B5, item.B6, item.B7 };
                        data_array = LinHandler_CRC(item.ArbId, data_array);
                        item.B0 = data_array[0];
                        item.B1 = data_array[1];
                        item.B2 = data_array[2];
                        item.B3 = data_array[3];
                        item.B4 = data_array[4];
                        item.B5 = data_array[5];
                        item.B6 = data_array[6];
                        item.B7 = data_array[7];
                    }
                    device.fendarenSetLinScheduleMsgData(item, net);
                }
            }
            //vector模式下，以及非vector模式下无需处理Lin主机发送队列排序问题，需要按照周期发送循环查找队列中数据并改变。
        }

        /// <summary>
        /// Returns the live list, not a copy, so edits made through it reach the loop thread on its
        /// next pass.
        /// </summary>
        public ObservableCollection<MessageInfo> GetMessageOC()
        {
            return MessageOC;
        }
        public void SlaveScheduleTxMessage(MessageInfo msg, string netstr, bool linChecksumErr=false)
        {
            eNetWorkID net = eNetWorkID.LIN1;
            FendarenNeoDevice device = FireConfigMode.instance.NetstrLin(netstr, ref net).CurDevice;
            //发送给LIN从机数据的方式使用send接口。
            if (LinHandler_CRC != null)
            {
                // The LinHandler_CRC output is written back into msg, so the caller's MessageInfo
                // object carries the rewritten bytes after this call.
                var data_array = new byte[] { msg.B0, msg.B1, msg.B2, msg.B3, msg.B4, msg.B5, msg.B6, msg.B7 };
                data_array = LinHandler_CRC(msg.ArbId, data_array);
                msg.B0 = data_array[0];
                msg.B1 = data_array[1];
                msg.B2 = data_array[2];
                msg.B3 = data_array[3];
                msg.B4 = data_array[4];
                msg.B5 = data_array[5];
                msg.B6 = data_array[6];
                msg.B7 = data_array[7];
            }
            // Data is uppercase two-digit hex, so Dlc 2 with 0x05 and 0xA0 gives "05 A0" after
            // Trim. Unlike the loop thread's format, each byte is zero-padded.
            var data = "";
            if (msg.Dlc >= 1) data += msg.B0.ToString("X2") + " ";
            if (msg.Dlc >= 2) data += msg.B1.ToString("X2") + " ";
            if (msg.Dlc >= 3) data += msg.B2.ToString("X2") + " ";
            if (msg.Dlc >= 4) data += msg.B3.ToString("X2") + " ";
            if (msg.Dlc >= 5) data += msg.B4.ToString("X2") + " ";
            if (msg.Dlc >= 6) data += msg.B5.ToString("X2") + " ";
            if (msg.Dlc >= 7) data += msg.B6.ToString("X2") + " ";
            if (msg.Dlc == 8) data += msg.B7.ToString("X2");
            //反馈给模拟工具
            device.SetLinMsgRxInfo((byte)msg.ArbId, data.Trim(),net);
            // Sent as a slave response after the same trimmed string was handed to SetLinMsgRxInfo
            // with the ID cut to a byte. linChecksumErr is passed through, and WaitForLinMsgRx is
            // then called with 3000.
            device.TxSlaveMsgString(msg.ArbId, data.Trim(), net, linChecksumErr);
            device.WaitForLinMsgRx(3000);
        }
    }
}
