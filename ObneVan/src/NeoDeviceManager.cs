/*
 * Keeps the list of attached devices and the current one, and drives cyclic sending on that device
 * in three ways: per-id timers that resend a stored icsSpyMessage, LIN schedule tables loaded into
 * the device from Dic_Schedules or from a fixed two-entry wake-up table, and per-tag threads that
 * loop over a message collection. RefreshDevice fills the device collection and picks CurDevice,
 * which several other methods then use without a null check. The timer callback,
 * StartPeriodMessage and StopPeriodMessage use _periodMessageDic as their lock, so a message can
 * be swapped while its timer keeps sending. Optional delegates let callers rewrite LIN schedule
 * data bytes and observe each timer tick before it sends.
 */
using System;
using System.Threading;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using ObneVan.StructDefine;
using ObneVan.EnumDefine;
using RenbeMex;
using FendarenCommon;
using System.Windows;
using System.Linq;
using DbcMessage = WpfClassLibrary.DataModel.OldDbcMessage;
using LdfMessage = WelreTia.LdfMessage;

namespace ObneVan
{
    /// <summary>
    /// Reached through the static instance; all state below is shared by every caller of that
    /// instance.
    /// </summary>
    public class NeoDeviceManager
    {
        /// <summary>
        /// Keyed by the arbitration id or LIN header after its top bit is cleared; each entry is
        /// the timer that resends that id's message, added and disposed together with its
        /// _periodMessageDic entry.
        /// </summary>
        public Dictionary<int, AccurateTimer> _periodMessageTimerDic = new Dictionary<int, AccurateTimer>();
        /// <summary>
        /// Message sent on each tick for an id, replaced in place by StartPeriodMessage so a
        /// running timer picks up new data; also the lock taken around message lookups,
        /// replacements and removals.
        /// </summary>
        public Dictionary<int, icsSpyMessage> _periodMessageDic = new Dictionary<int, icsSpyMessage>();
        /// <summary>
        /// Pinned payload handle, present only for ids whose current message carries more than 8
        /// bytes through the extra data pointer.
        /// </summary>
        public Dictionary<int, GCHandle> _periodMessageGchandleDic = new Dictionary<int, GCHandle>();

        public ObservableCollection<DbcMessage> MessagesDbcList = new ObservableCollection<DbcMessage>();
        public ObservableCollection<LdfMessage> MessagesLdfList = new ObservableCollection<LdfMessage>();

        /// <summary>
        /// Built during static initialization, which also fixes _dispatcher to whatever thread
        /// first touches the class.
        /// </summary>
        public static readonly NeoDeviceManager instance = new NeoDeviceManager();

        /// <summary>
        /// Disposes every timer before freeing the pinned payloads those timers read, then empties
        /// all three dictionaries.
        /// </summary>
        ~NeoDeviceManager()
        {
            foreach (AccurateTimer at in _periodMessageTimerDic.Values)
            {
                at.Dispose();
            }
            foreach(GCHandle gc in _periodMessageGchandleDic.Values)
            {
                gc.Free();
            }
            _periodMessageGchandleDic.Clear();
            _periodMessageTimerDic.Clear();
            _periodMessageDic.Clear();
        }

        public ObservableCollection<FendarenNeoDevice> NeoDeviceCol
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


        #region ---local

        /// <summary>
        /// RefreshDevice marshals each change of the device collection through this dispatcher, so
        /// the collection is changed on the thread that built the instance.
        /// </summary>
        private readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;
        private ObservableCollection<FendarenNeoDevice> _neoDeviceCol = new ObservableCollection<FendarenNeoDevice>();
        #endregion

        #region ---Command
        FendarenNeoDevice _curDevice;


        //应用于Lin连续发送时调用，用于循环方法内赋值可能改变的MessageInfo

        public Dictionary<string, ObservableCollection<MessageInfo>> Dic_Schedules = new Dictionary<string, ObservableCollection<MessageInfo>>();

        public List<string> List_LDF1_ScheduleName = new List<string>();
        public List<string> List_LDF2_ScheduleName = new List<string>();
        public List<string> List_LDF3_ScheduleName = new List<string>();
        public List<string> List_LDF4_ScheduleName = new List<string>();
        /// <summary>
        /// Per schedule name: set true by StartLinHeaderSchedule, false by StopLinSchedule and
        /// StopAllLinSchedule.
        /// </summary>
        Dictionary<string, bool> ScheduleState = new Dictionary<string, bool> { };//true进入循环，false退出循环
        /// <summary>
        /// Latest thread started for each schedule name; a restart replaces the entry without
        /// joining the earlier thread.
        /// </summary>
        Dictionary<string, Thread> ScheduleThread = new Dictionary<string, Thread>();

        /// <summary>
        /// Thread body that loads one named schedule into the device's LIN schedule table and
        /// starts it. It works on a deep copy, so CRC changes made here reach the device only and
        /// Dic_Schedules keeps the bytes the caller stored. Table size and network come from the
        /// count and the first entry; a zero result from fendarenSetLinScheduleCount abandons the
        /// load before any slot is written.
        /// </summary>
        private void RunSchadule(object obj)
        {
            if (!Dic_Schedules.ContainsKey(obj.ToString())) return;
            var d = CopyHelper.DeepCopy(Dic_Schedules[obj.ToString()]);
            #region 单次链表赋值
            if (CurDevice.fendarenSetLinScheduleCount((byte)d.Count,(byte)d[0].Net) == 0) return;
            // Slots are numbered from 1 in collection order, so the first entry goes to slot 1.
            byte pos = 0x01;
            foreach (var t in d)
            {
                CurDevice.fendarenSetLinScheduleInfo(pos, t.ArbId, t.DelayTime, (byte)t.Net);
                // The delegate gets the id and the 8 data bytes and its returned array replaces
                // them; the copy below reads indexes 0 to 7 of that array.
                if (LinHandler_CRC != null)
                {
                    byte[] data = new byte[8] { t.B0, t.B1, t.B2, t.B3, t.B4, t.B5, t.B6, t.B7 };
                    data = LinHandler_CRC(t.ArbId, data);

                    t.B0 = data[0];
                    t.B1 = data[1];
                    t.B2 = data[2];
                    t.B3 = data[3];
                    t.B4 = data[4];
                    t.B5 = data[5];
                    t.B6 = data[6];
                    t.B7 = data[7];
                }
                CurDevice.fendarenSetLinScheduleMsgData(t, t.Net);
                // Every entry takes a slot with its delay; IsnotSend only chooses which of the two
                // id registration calls is made.
                if (t.IsnotSend)
                    CurDevice.fendarenSetLinScheduleNotSendID(t.ArbId, (byte)t.Net);
                else
                    CurDevice.fendarenSetLinScheduleSendID(t.ArbId, (byte)t.Net);
                pos++;
            }
            // The device runs the loaded table by itself after this; the thread exits, and
            // stopping goes through fendarenSetLinScheduleStop.
            CurDevice.fendarenSetLinScheduleStart((byte)d[0].Net);

            #endregion
        }

        /// <summary>
        /// Starts a new foreground thread at highest priority that runs RunSchadule for the name,
        /// replacing any earlier Thread stored under it. Does nothing without a current device, and
        /// any exception while creating or starting the thread is swallowed, so the caller gets no
        /// sign of a failed start.
        /// </summary>
        public void StartLinHeaderSchedule(string schedulename)
        {
            if (CurDevice == null) return;
            try
            {
                if (ScheduleState.ContainsKey(schedulename))
                {
                    ScheduleState[schedulename] = true;
                    ScheduleThread[schedulename] = new Thread(new ParameterizedThreadStart(RunSchadule));
                }
                else
                {
                    ScheduleState.Add(schedulename, true);
                    ScheduleThread.Add(schedulename, new Thread(new ParameterizedThreadStart(RunSchadule)));
                }
                ScheduleThread[schedulename].SetApartmentState(ApartmentState.MTA);
                ScheduleThread[schedulename].IsBackground = false;
                ScheduleThread[schedulename].Priority = ThreadPriority.Highest;
                ScheduleThread[schedulename].Start(schedulename);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Clears the name's flag and stops the device schedule on the network of the schedule's
        /// first entry; a name absent from Dic_Schedules only has its flag cleared.
        /// </summary>
        public void StopLinSchedule(string schedulename)
        {
            if (ScheduleState.ContainsKey(schedulename))
                ScheduleState[schedulename] = false;
            if (Dic_Schedules.ContainsKey(schedulename))
                CurDevice.fendarenSetLinScheduleStop((byte)Dic_Schedules[schedulename][0].Net);
        }

        /// <summary>
        /// Marks every known schedule as stopped, then stops the device schedules on raw network
        /// ids 70 and 71, plus 76 and 77 when DeviceType is 1024, whether or not anything was
        /// started there.
        /// </summary>
        public void StopAllLinSchedule()
        {
            // Keys are copied first because the loop removes and re-adds entries, which would
            // break an enumerator over the live key collection.
            var l = new List<string>(ScheduleState.Keys);
            foreach (var key in l)
            {
                ScheduleState.Remove(key);
                ScheduleState.Add(key, false);
            }
            CurDevice.fendarenSetLinScheduleStop(70);
            CurDevice.fendarenSetLinScheduleStop(71);
            if (CurDevice.DeviceInfo.DeviceType == 1024)
            {
                CurDevice.fendarenSetLinScheduleStop(76);
                CurDevice.fendarenSetLinScheduleStop(77);
            }
        }

        /// <summary>
        /// Sets byte pos of every entry with this ArbId in the named schedule, running
        /// LinHandler_CRC once on the edited bytes. Only the first matching entry is pushed to the
        /// device; later entries with the same id get the same bytes in Dic_Schedules only.
        /// Example: pos 2, data 0x5A on bytes 00 11 22 33 44 55 66 77 gives 00 11 5A 33 44 55 66 77
        /// before the delegate runs. An unknown name or a pos of 8 or more changes nothing.
        /// </summary>
        public void ChangeLinScheduleByte(string scheduleName,int ArbId,byte data,byte pos)
        {
            if (!Dic_Schedules.ContainsKey(scheduleName)) return;
            if (pos >= 8) return;
            byte []data1=new byte[8];
            // True until the first match computes data1; every later match reuses that array.
            bool isTrue = true;
            foreach (var item in Dic_Schedules[scheduleName])
            {
                if (item.ArbId==ArbId)
                {
                    if (isTrue)
                    {
                        data1 = new byte[8] { item.B0, item.B1, item.B2, item.B3, item.B4, item.B5, item.B6, item.B7 };
                        data1[pos] = data;
                        if (LinHandler_CRC != null)
                        {
                            data1 = LinHandler_CRC(ArbId, data1);
                        }
                    }
                    item.B0 = data1[0];
                    item.B1 = data1[1];
                    item.B2 = data1[2];
                    item.B3 = data1[3];
                    item.B4 = data1[4];
                    item.B5 = data1[5];
                    item.B6 = data1[6];
                    item.B7 = data1[7];
                    if (isTrue)
                        CurDevice.fendarenSetLinScheduleMsgData(item, item.Net);
                    isTrue = false;
                }
            }
        }

        /// <summary>
        /// Writes value into the Motorola field of bitsCount bits at start bit pos of data; null
        /// when the field runs past bit 63.
        /// </summary>
        internal static byte[] SetBits_MSB(byte[] data, byte bitsCount, byte pos, ulong value)
        {
            // Turns the caller's Motorola start bit into its mirror within the byte (bit 0 becomes
            // 7, bit 9 becomes 14) so bits can be walked upward; the limit check then rejects any
            // field running past bit 63.
            pos = (byte)((pos / 8) * 8 + 7 - (pos % 8));
            if (bitsCount + pos > 64) return null;
            // BitArray numbers bit k as bit k%8 of byte k/8, least significant first, which both
            // bit mappings here rely on; the result is copied back into data, so the array passed
            // in is changed as well.
            System.Collections.BitArray ba = new System.Collections.BitArray(data);
            // Value bits are taken most significant first and each mirrored index is turned back,
            // so the field fills a byte from its high bit downward and continues at the high bit
            // of the next byte. Example: start bit 7, 4 bits, value 0xA: mirrored pos is 0, bits
            // 1,0,1,0 land on bits 7,6,5,4, so a zero byte 0 becomes 0xA0.
            for (int i = 0; i < bitsCount; i++)
            {
                ulong temp = (value & ((ulong)1 << (bitsCount - 1 - i)));
                byte temp1 = (byte)(((pos+i) / 8) * 8 + 7 - ((pos + i) % 8));
                ba[temp1] = Convert.ToBoolean(temp);
            }
            ba.CopyTo(data, 0);
            return data;
        }

        /// <summary>
        /// Writes value into the Intel field of bitsCount bits at bit pos of data; null when the
        /// field runs past bit 63.
        /// </summary>
        internal static byte[] SetBits_Intel(byte[] data, byte bitsCount, byte pos, ulong value)
        {
            // Intel layout: bit i of value goes to bit pos+i, with the least significant bit
            // first. A field may end at bit 63, the last bit of the frame.
            if (bitsCount + pos > 64) return null;
            System.Collections.BitArray ba = new System.Collections.BitArray(data);
            // Example: pos 12, 4 bits, value 0xB puts 1,1,0,1 on bits 12 to 15 from the lowest up,
            // the upper nibble of byte 1, so a zero byte 1 becomes 0xB0.
            for (int i = 0; i < bitsCount; i++)
            {
                ulong temp = (value & ((ulong)1 << i));
                ba[pos+i] = Convert.ToBoolean(temp);
            }
            ba.CopyTo(data, 0);
            return data;
        }

        /// <summary>
        /// Motorola counterpart of ChangeLinScheduleByte: the field is written through SetBits_MSB,
        /// then the CRC delegate runs, with the same push of only the first match. A field that
        /// does not fit returns before any entry is touched.
        /// </summary>
        public void ChangeLinScheduleBits_MSB(string scheduleName, int ArbId, byte bitsCount, byte pos, ulong value)
        {

            if (!Dic_Schedules.ContainsKey(scheduleName)) return;
            byte[] data = new byte[8];
            bool isTrue = true;
            foreach (var item in Dic_Schedules[scheduleName])
            {
                if (item.ArbId == ArbId)
                {
                    if (isTrue)
                    {
                        data = SetBits_MSB(new byte[8] { item.B0, item.B1, item.B2, item.B3, item.B4, item.B5, item.B6, item.B7 }, bitsCount, pos, value);
                        if (data == null) return;
                        if (LinHandler_CRC != null)
                        {
                            data = LinHandler_CRC(ArbId, data);
                        }
                    }
                    item.B0 = data[0];
                    item.B1 = data[1];
                    item.B2 = data[2];
                    item.B3 = data[3];
                    item.B4 = data[4];
                    item.B5 = data[5];
                    item.B6 = data[6];
                    item.B7 = data[7];
                    if (isTrue)
                        CurDevice.fendarenSetLinScheduleMsgData(item, item.Net);
                    isTrue = false;
                }
            }
        }

        /// <summary>
        /// Same flow as ChangeLinScheduleBits_MSB, using the Intel layout of SetBits_Intel.
        /// </summary>
        public void ChangeLinScheduleBits_Intel(string scheduleName, int ArbId, byte bitsCount, byte pos, ulong value)
        {

            if (!Dic_Schedules.ContainsKey(scheduleName)) return;
            byte[] data = new byte[8];
            bool isTrue = true;
            foreach (var item in Dic_Schedules[scheduleName])
            {
                if (item.ArbId == ArbId)
                {
                    if (isTrue)
                    {
                        data = SetBits_Intel(new byte[8] { item.B0, item.B1, item.B2, item.B3, item.B4, item.B5, item.B6, item.B7 }, bitsCount, pos, value);
                        if (data == null) return;
                        if (LinHandler_CRC != null)
                        {
                            data = LinHandler_CRC(ArbId, data);
                        }
                    }
                    item.B0 = data[0];
                    item.B1 = data[1];
                    item.B2 = data[2];
                    item.B3 = data[3];
                    item.B4 = data[4];
                    item.B5 = data[5];
                    item.B6 = data[6];
                    item.B7 = data[7];
                    if (isTrue)
                        CurDevice.fendarenSetLinScheduleMsgData(item, item.Net);
                    isTrue = false;
                }
            }
        }


        public int DeviceNums
        {
            get
            {
                return _neoDeviceCol.Count();
            }
        }

        /// <summary>
        /// One wake-up thread and one flag per LIN network, handled like ScheduleThread and
        /// ScheduleState.
        /// </summary>
        Dictionary<eNetWorkID, Thread> Thread3C = new Dictionary<eNetWorkID, Thread>();
        Dictionary<eNetWorkID, bool> State3C = new Dictionary<eNetWorkID, bool>();
        /// <summary>
        /// Lin3C唤醒
        /// </summary>
        private void Run3C(object obj)
        {
            // obj is the int array {time, head, net} built by Start3CSleepStress. Slot 1 sends id
            // 0x3C with data 00 FF FF FF FF FF FF FF and the caller's time as its delay; slot 2 is
            // the header id head with no data and a fixed delay of 50. A zero count result leaves
            // the table untouched.
            if (CurDevice.fendarenSetLinScheduleCount(2, (byte)((int[])obj)[2]) == 0) return;
            CurDevice.fendarenSetLinScheduleInfo(1, 0x3C, ((int[])obj)[0], (byte)((int[])obj)[2]);
            MessageInfo msg1 = new MessageInfo();
            msg1.ArbId = 0x3C;
            msg1.Dlc = 8;
            msg1.B0 = 0x00;
            msg1.B1 = 0xFF;
            msg1.B2 = 0xFF;
            msg1.B3 = 0xFF;
            msg1.B4 = 0xFF;
            msg1.B5 = 0xFF;
            msg1.B6 = 0xFF;
            msg1.B7 = 0xFF;
            CurDevice.fendarenSetLinScheduleMsgData(msg1, (eNetWorkID)((int[])obj)[2]);
            CurDevice.fendarenSetLinScheduleSendID(msg1.ArbId, (byte)((int[])obj)[2]);

            MessageInfo msg2 = new MessageInfo();
            msg2.ArbId = ((int[])obj)[1];
            msg2.Dlc = 0;
            CurDevice.fendarenSetLinScheduleInfo(2, msg2.ArbId, 50, (byte)((int[])obj)[2]);
            CurDevice.fendarenSetLinScheduleMsgData(msg2, (eNetWorkID)((int[])obj)[2]);
            CurDevice.fendarenSetLinScheduleSendID(msg2.ArbId, (byte)((int[])obj)[2]);
            // Once the table runs on the device the thread ends, as in RunSchadule.
            CurDevice.fendarenSetLinScheduleStart((byte)((int[])obj)[2]);
        }

        /// <summary>
        /// 启动Lin3C唤醒
        /// Time表示发送完head中断时间(ms)，head表示3C的唤醒帧ID，net表示通道LIN1/LIN2
        /// </summary>
        public void Start3CSleepStress(int time,int head ,eNetWorkID net)
        {
            // When the device's LIN network is LIN1 or LIN2, time is raised to a floor of 1.4
            // times 124 units of 1000000 over the baud rate value, in ms; other networks keep time
            // as given.
            if (CurDevice == null) return;
            int value = 0;
            if (CurDevice.LinNetWorkID == eNetWorkID.LIN1 || CurDevice.LinNetWorkID == eNetWorkID.LIN2)
            {
                // Integer division runs first: if LinBaudRateTypes converts to 19200,
                // 1000000/19200 is 52, 124*52 = 6448, times 1.4 gives 9027.2, and over 1000 gives
                // 9, so time is at least 9.
                value = (int)(1.4 * ((124) * (1000000 / (int)CurDevice.LinBaudRateTypes)) / 1000.0);
                if (time < value)
                    time = value;
            }
            try
            {

                // Packed in the order Run3C reads it: delay, header id, network.
                int[] b = new int[] { time, head, (int)net };

                // Each start creates a new foreground thread at AboveNormal priority for the
                // network; exceptions are swallowed as in StartLinHeaderSchedule.
                if (State3C.ContainsKey(net)) 
                {
                    State3C[net] = true;
                    Thread3C[net] = new Thread(new ParameterizedThreadStart(Run3C));
                }
                else
                {
                    State3C.Add(net, true);
                    Thread3C.Add(net, new Thread(new ParameterizedThreadStart(Run3C)));
                }
                Thread3C[net].SetApartmentState(ApartmentState.MTA);
                Thread3C[net].IsBackground = false;
                Thread3C[net].Priority = ThreadPriority.AboveNormal;
                Thread3C[net].Start(b);

            }
            catch
            {

            }
        }

        /// <summary>
        /// The indexer adds a false flag for a network that was never started, then the device
        /// schedule on that network is stopped.
        /// </summary>
        public void Stop3CSleepStress(eNetWorkID net)
        {
            State3C[net] = false;
            CurDevice.fendarenSetLinScheduleStop((byte)net);
        }

        /// <summary>
        /// Flags every network that was ever started as stopped and stops its device schedule;
        /// networks never passed to Start3CSleepStress are left alone.
        /// </summary>
        public void StopAll3CSleep()
        {
            var l = new List<eNetWorkID>(State3C.Keys);
            foreach (var key in l)
            {
                State3C.Remove(key);
                State3C.Add(key, false);
                CurDevice.fendarenSetLinScheduleStop((byte)key);
            }
        }

        #endregion

        #region ---protocol

        /// <summary>
        /// Called on each period-timer tick with the message id, before the send, while the message
        /// lock is held and only when the device is open.
        /// </summary>
        public Action<int> CycHandler
        {
            get;
            set;
        }
        /// <summary>
        /// Called right after CycHandler, and only when CycHandler is also set, with the id and the
        /// eight Data1 to Data8 bytes of the stored message; bytes above 8 are not passed.
        /// </summary>
        public Action<int, byte[]> CycHandler_GetChecksum
        {
            get;
            set;
        }

        /// <summary>
        /// Takes the id and the 8 data bytes of a LIN schedule entry and returns the bytes to store
        /// and load; used by RunSchadule and the three Change methods.
        /// </summary>
        public Func<int, byte[], byte[]> LinHandler_CRC
        { get; set; }

        public Action<MessageDetail> Handler_ReceiveMsg
        {
            get;
            set;
        }
        #endregion

        #region ---Base

        /// <summary>
        /// Device used by the send and schedule methods; RefreshDevice sets it to the first device
        /// found.
        /// </summary>
        public FendarenNeoDevice CurDevice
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
        /// 刷新设备连接列表
        /// </summary>
        public int RefreshDevice()
        {
            // Disposes and drops every listed device, searches through IcsNeo with a 255-entry
            // buffer, wraps each device found and makes the first one current. Returns the library
            // result; the list is filled only when that result is 1.
            int hr = 0;
            int devCount = 1;
            FendarenNeoDevice neoDevice = null;
            NeoDevice[] ndNeoToOpen = Enumerable.Repeat(new NeoDevice(), 255).ToArray();
            foreach (var item in _neoDeviceCol)
            {
                item.Dispose();
            }
            // Clear and each Add run through the dispatcher so the collection changes on its
            // owning thread.
            _dispatcher.Invoke(() => { _neoDeviceCol.Clear(); });
            hr = IcsNeo.icsneoFindNeoDevices(uint.MaxValue, ref ndNeoToOpen, ref devCount);
            if (hr == 1)
            {
                for (int i = 0; i < devCount; i++)
                {
                    // Invoke is synchronous, so the lambda reads i before the loop advances it.
                    _dispatcher.Invoke(() =>
                    {
                        neoDevice = new FendarenNeoDevice(ndNeoToOpen[i]);
                        _neoDeviceCol.Add(neoDevice);
                    });
                }
                if (devCount != 0)
                    //扫描不到设备会退出
                    _dispatcher.Invoke(() => { CurDevice = _neoDeviceCol[0]; });
            }
            return hr;
        }
        /// <summary>
        /// Returns null for an index past the end; a negative index goes on to the collection
        /// indexer, which throws.
        /// </summary>
        public FendarenNeoDevice GetDeviceByIndex(int Index)
            {
            if (Index >= _neoDeviceCol.Count)
                return null;
            return _neoDeviceCol[Index];
        }
        /// <summary>
        /// 清空当前设备CAN总线接收和显示的报文
        /// </summary>
        public void ClearCurDeviceMsgItems()
        {

            if (_curDevice != null)
            {
                _curDevice.ClearMessage();
            }

        }

        /// <summary>
        /// 停止周期发送
        /// </summary>
        /// <param name="ArbIDOrHeader"></param>
        public void StopPeriodMessage(int ArbIDOrHeader)
        {
            // Runs under the message lock, so a tick that takes the lock afterwards finds no
            // message and sends nothing. The timer is disposed before the pinned payload is freed;
            // an id with no timer is ignored.
            lock (_periodMessageDic)
            {
                if (_periodMessageTimerDic.ContainsKey(ArbIDOrHeader))
                {
                    _periodMessageTimerDic[ArbIDOrHeader].Dispose();
                    _periodMessageTimerDic.Remove(ArbIDOrHeader);
                    _periodMessageDic.Remove(ArbIDOrHeader);
                    if(_periodMessageGchandleDic.ContainsKey(ArbIDOrHeader))
                    {
                        _periodMessageGchandleDic[ArbIDOrHeader].Free();
                        _periodMessageGchandleDic.Remove(ArbIDOrHeader);
                    }
                }
            }
        }

        /// <summary>
        /// 开始周期发送
        /// </summary>
        /// <returns></returns>
        public bool StartPeriodMessage(int ArbIDOrHeader, byte Data1, byte Data2, byte Data3, byte Data4, byte Data5, byte Data6, byte Data7, byte Data8, byte[] ExtraBytes, byte NumberBytesData, int Period, bool Islintype, bool change = true, eNetWorkID net = eNetWorkID.CAN1, bool Iscanfd = false, bool Fdswitch = false)
        {
            // Builds an icsSpyMessage from the arguments and either installs it under a new timer
            // or, when change is true, swaps it into the timer already running for that id.
            // Returns false when there is no device, or when the id is active and change is false.
            if (CurDevice == null) return false;
            if (Islintype && CurDevice.LinNetWorkID.ToString().StartsWith("LIN"))
            {
                // A LIN period shorter than the frame time has that time added to it: with 8 data
                // bytes and LinBaudRateTypes converting to 19200, (44+80)*52 = 6448, times 1.4
                // over 1000 gives 9, so a Period of 5 becomes 14 while 20 stays 20.
                int ctime = (int)(1.4 * ((44 + 10 * NumberBytesData) * (1000000 / (int)CurDevice.LinBaudRateTypes)) / 1000.0);
                if (Period < ctime)
                    Period += ctime;
            }
            // Clearing the top bit makes 0x80000005 and 5 the same key, so both address one timer.
            if ((ArbIDOrHeader & 0x80000000) == 0x80000000)
            {
                ArbIDOrHeader = ArbIDOrHeader & 0x7FFFFFFF;
            }
            icsSpyMessage mse = new icsSpyMessage();
            GCHandle pingedObj = default(GCHandle);
            mse.ArbIDOrHeader = ArbIDOrHeader;
            // Classic CAN and LIN clamp the length to 8. CAN FD rounds it up to the next FD length
            // through the table, so 10 becomes 12, 33 becomes 48 and 50 becomes 64.
            if (!Iscanfd || Islintype)
            {
                if (NumberBytesData > 8)
                    mse.NumberBytesData = 8;
                else
                    mse.NumberBytesData = NumberBytesData;
            }
            else
            {
                byte[] tmp = new byte[65] { 0,1,2,3,4,5,6,7,8,12,12,12,12,16,16,16,16,20,20,20,20,24,24,24,24,32,32,32,32,32,32,32,32,48,48,48,48,48,48,48,48,48,48,48,48,48,48,48,48,64,64,64,64,64,64,64,64,64,64,64,64,64,64,64,64};
                mse.NumberBytesData = tmp[NumberBytesData];//等效修改DataLengthCode
            }
            // Up to 8 bytes go in Data1 to Data8. A longer FD payload goes in a separate array
            // reached through iExtraDataPtr, holding Data1 to Data8 first and ExtraBytes after,
            // zero-filled where ExtraBytes is null or too short.
            if (mse.NumberBytesData <= 8 || !Iscanfd)
            {
                mse.Data1 = Data1;
                mse.Data2 = Data2;
                mse.Data3 = Data3;
                mse.Data4 = Data4;
                mse.Data5 = Data5;
                mse.Data6 = Data6;
                mse.Data7 = Data7;
                mse.Data8 = Data8;
            }
            else
            {
                mse.ExtraDataPtrEnabled = 1;
                byte[] t = new byte[mse.NumberBytesData];
                t[0] = Data1;
                t[1] = Data2;
                t[2] = Data3;
                t[3] = Data4;
                t[4] = Data5;
                t[5] = Data6;
                t[6] = Data7;
                t[7] = Data8;
                for (int i = 8; i < mse.NumberBytesData; i++)
                {
                    if (ExtraBytes != null && i - 8 < ExtraBytes.Length)
                        t[i] = ExtraBytes[i - 8];
                    else
                        t[i] = 0x00;
                }
                // The payload above 8 bytes is pinned so its address stays valid while the timer
                // keeps sending the message; an earlier handle for the same id is freed once the
                // new message has replaced it below, and StopPeriodMessage or the finalizer frees
                // this one.
                pingedObj = GCHandle.Alloc(t, GCHandleType.Pinned);
                mse.iExtraDataPtr = pingedObj.AddrOfPinnedObject();
            }

            // Protocol codes are 12 for LIN, 1 for classic CAN and 30 for CAN FD; with Fdswitch,
            // bit 0x10 of StatusBitField3 is also set.
            mse.NetworkID = (byte)net;
            if (Islintype)
                mse.Protocol = 12;
            else if (!Iscanfd)
                mse.Protocol = 1;
            else
            {
                mse.Protocol = 30;
                if (Fdswitch)
                    mse.StatusBitField3 |= 0x10;
            }

            // A rejected update frees the handle just pinned and leaves the running message as it
            // was.
            if (_periodMessageTimerDic.ContainsKey(ArbIDOrHeader))
            {
                if (!change)
                {
                    if (pingedObj.IsAllocated) pingedObj.Free();
                    return false;
                }
                lock (_periodMessageDic)
                {
                    _periodMessageDic[ArbIDOrHeader] = mse;
                }
            }
            else
            {
                lock (_periodMessageDic)
                {
                    _periodMessageDic.Add(ArbIDOrHeader, mse);
                }
                // The callback's first argument points to an int holding the id, so one lambda
                // serves every timer. Iscanfd is captured from the call that created the timer,
                // and later swaps of the message do not change the flag passed to TxMessages.
                _periodMessageTimerDic.Add(ArbIDOrHeader, new AccurateTimer((Object, timerOrWaitFired) =>
                {

                    int data = (int)Marshal.PtrToStructure(Object, typeof(int));
                    lock (_periodMessageDic)
                    {
                        // While the device is missing or not open nothing is sent, but the timer
                        // keeps firing.
                        if (_periodMessageDic.ContainsKey(data))
                        {
                            if (CurDevice != null)
                            {
                                if (CurDevice.OpenFlag)
                                {
                                    if (CycHandler != null)
                                    {
                                        CycHandler(data);
                                        if (CycHandler_GetChecksum != null)
                                        {
                                            byte[] dataBytes = new byte[8]
                                            {
                                                _periodMessageDic[data].Data1,
                                                _periodMessageDic[data].Data2,
                                                _periodMessageDic[data].Data3,
                                                _periodMessageDic[data].Data4,
                                                _periodMessageDic[data].Data5,
                                                _periodMessageDic[data].Data6,
                                                _periodMessageDic[data].Data7,
                                                _periodMessageDic[data].Data8,
                                            };
                                            CycHandler_GetChecksum(data, dataBytes);
                                        }
                                    }
                                    // LIN mode comes from the stored message's protocol, so
                                    // swapping a CAN message for a LIN one under the same id
                                    // changes how it is sent.
                                    bool isLin = _periodMessageDic[data].Protocol == 12;
                                    CurDevice.TxMessages(_periodMessageDic[data], isLin, false, false, Iscanfd);
                                }
                            }
                        }
                    }
                }, ArbIDOrHeader, 0, (uint)Period));
            }
            // No tick reads the previous payload now that the new message has replaced it.
            GCHandle oldObj;
            // Runs after the new message is stored, so the old payload is freed only once no tick
            // can reach it.
            if (_periodMessageGchandleDic.TryGetValue(ArbIDOrHeader, out oldObj)) oldObj.Free();
            if (pingedObj.IsAllocated) _periodMessageGchandleDic[ArbIDOrHeader] = pingedObj;
            else _periodMessageGchandleDic.Remove(ArbIDOrHeader);
            return true;
        }


        /// <summary>
        /// Send-loop threads keyed by the caller's tag.
        /// </summary>
        private Dictionary<int, Thread> Threads = new Dictionary<int, Thread>();

        /// <summary>
        /// 开启报文循环
        /// </summary>
        /// <param name="MessageCol"></param>

        public void StartPeriodMessage(ObservableCollection<MessageInfo> MessageCol,bool PeriodButtonCommand, int tag = 0)
        {
            // True stops the tag's loop by aborting its thread; false starts a loop for the tag
            // unless one already exists. Each pass walks MessageCol live, sends every entry Count
            // times with a wait after each send, and repeats forever.
            if (PeriodButtonCommand)
            {
                Threads[tag].Abort();
                Threads.Remove(tag);
            }
            else
            {
                if (!Threads.ContainsKey(tag))
                {
                    Threads.Add(tag, new Thread(() =>
                    {
                        while (true)
                        {
                            // The catch is inside the loop, so an error such as the collection
                            // changing mid-pass ends only that pass and the loop starts over; the
                            // ThreadAbortException from Abort is rethrown at the end of the catch,
                            // so aborting still ends the thread.
                            try
                            {
                                foreach (var i in MessageCol)
                                {
                                    for (int j = 0; j < i.Count; j++)
                                    {
                                        CurDevice.TxMsg(i.ArbId, i.B0, i.B1, i.B2, i.B3, i.B4, i.B5, i.B6, i.B7, i.MoreByte,
                                                        i.Dlc, i.Net.ToString().Contains("LIN"), i.Net, i.IsCANFD, i.FdSwitch);

                                        // On LIN with DeviceType 2 or 1024 the wait covers at
                                        // least the frame time: with Dlc 8 and LinBaudRateTypes
                                        // converting to 19200 that time is 9, so a DelayTime of 5
                                        // sleeps 14 ms and one of 20 sleeps 20 ms.
                                        if (i.Net.ToString().Contains("LIN") && (CurDevice.DeviceInfo.DeviceType == 2 || CurDevice.DeviceInfo.DeviceType == 1024))
                                        {
                                            int ctime = (int)(1.4 * ((44 + 10 * i.Dlc) * (1000000 / (int)CurDevice.LinBaudRateTypes)) / 1000.0);
                                            if (i.DelayTime > ctime)
                                                Thread.Sleep(i.DelayTime);
                                            else
                                                Thread.Sleep(ctime + i.DelayTime);
                                        }
                                        else
                                            Thread.Sleep(i.DelayTime);
                                    }
                                }

                            }
                            catch { }

                        }
                    }));
                    // The thread keeps the default foreground setting, so it holds the process
                    // open until it is aborted.
                    Threads[tag].Start();
                }
            }
        }
        #endregion
    }
}
