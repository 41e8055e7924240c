using ExceptionRecords;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Threading;
using WelreTia.EnumDefine;
using WelreTia.StructDefine;

namespace WelreTia
{
    /// <summary>
    /// Settings of one channel of a device, as the port configuration edits them.
    /// </summary>
    public class DeviceChannelSetting
    {
        public bool state;
        public bool resState;
        public bool isreadonly;
        public eCanBaudRateTypes cantypes = eCanBaudRateTypes.Baud_500000;
        public eCanBaudRateTypes canfdtypes = eCanBaudRateTypes.Baud_2000000;
        public eLinBaudRateTypes lintypes = eLinBaudRateTypes.Baud_19200;

        /// <summary>
        /// One closed channel for every network.
        /// </summary>
        public static Dictionary<eNetWorkID, DeviceChannelSetting> ForEveryNet()
        {
            return Enum.GetValues(typeof(eNetWorkID)).Cast<eNetWorkID>().Distinct().ToDictionary(x => x, x => new DeviceChannelSetting());
        }
    }

    /// <summary>
    /// One device found by the drivers: opens and closes it, sends frames, and keeps what it
    /// receives (the trace, the script API's list, the latest frame per id and the CSV log).
    /// </summary>
    public class FendarenNeoDevice : IDisposable
    {
        private readonly IceNeo_dllimport _driver = new IceNeo_dllimport();
        private readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;
        private NeoDevice _deviceInfo;
        private int _handle;
        private volatile bool _openFlag;
        private Thread _rxThread;
        private readonly List<MessageDetail> _logItems = new List<MessageDetail>();

        private int _singleRxId = -1;
        private string _singleRxPattern = ".+";
        private string _singleRxNet = "";
        private int _multiFrameLength;
        private readonly AutoResetEvent _singleRxEvent = new AutoResetEvent(false);
        private readonly AutoResetEvent _flowControlEvent = new AutoResetEvent(false);
        private int _lastTxId;
        private eNetWorkID _lastTxNet;

        private int _linRxId = -1;
        private string _linRxData = "";
        private eNetWorkID _linRxNet;
        private readonly AutoResetEvent _linRxEvent = new AutoResetEvent(false);

        public FendarenNeoDevice(NeoDevice device)
        {
            _deviceInfo = device;
            DeviceChannel = new Dictionary<HardwareTypes, Dictionary<eNetWorkID, DeviceChannelSetting>>();
            DeviceChannel[DeviceType] = DeviceChannelSetting.ForEveryNet();
            RelayOpenDeviceChannel = DeviceChannelSetting.ForEveryNet();
            DeviceTypeName = DeviceHardVersion = DeviceFirmwareVersion = "-";
        }

        public NeoDevice DeviceInfo { get { return _deviceInfo; } }

        public bool OpenFlag { get { return _openFlag; } }

        public HardwareTypes DeviceType { get { return (HardwareTypes)_deviceInfo.DeviceType; } }

        /// <summary>
        /// The serial port of the device, e.g. "COM7".
        /// </summary>
        public string DeviceString { get { return "COM" + _deviceInfo.SerialNumber; } }

        /// <summary>
        /// The channel settings to apply, for the device's own type.
        /// </summary>
        public Dictionary<HardwareTypes, Dictionary<eNetWorkID, DeviceChannelSetting>> DeviceChannel { get; private set; }

        /// <summary>
        /// The channel settings the device runs with.
        /// </summary>
        public Dictionary<eNetWorkID, DeviceChannelSetting> RelayOpenDeviceChannel { get; set; }

        /// <summary>
        /// The received frames shown by the message view; changed on the dispatcher that made
        /// the device.
        /// </summary>
        public ObservableCollection<MessageDetail> ShowmsgItems { get; } = new ObservableCollection<MessageDetail>();

        /// <summary>
        /// The received frames the script API reads; changed under its own lock.
        /// </summary>
        public ObservableCollection<MessageDetail> RxMsgItems { get; } = new ObservableCollection<MessageDetail>();

        /// <summary>
        /// The latest frame of each received id.
        /// </summary>
        public Dictionary<string, MessageDetail> Rcv_CicleMsgDic { get; } = new Dictionary<string, MessageDetail>();

        /// <summary>
        /// The payload of the last multi-frame reply from the id set by SetSingleRxInfo.
        /// </summary>
        public List<byte> MultiFrameData { get; } = new List<byte>();

        /// <summary>
        /// Answer a first frame from the reply id with a flow-control frame.
        /// </summary>
        public bool TxFlowControlAutoSend { get; set; }

        /// <summary>
        /// Pad CAN frames sent as text to 8 bytes with the fill byte.
        /// </summary>
        public bool isFillto8bytes { get; set; }

        public string DeviceTypeName { get; private set; }
        public string DeviceHardVersion { get; private set; }
        public string DeviceFirmwareVersion { get; private set; }

        #region open / close
        public int Open()
        {
            if (_openFlag) return 1;
            byte networks = 0;
            try
            {
                if (_driver.icsneoOpenNeoDevice(ref _deviceInfo, ref _handle, ref networks, 1, 0) != 1) return 0;
            }
            catch (Exception ex)
            {
                ExceptionRecord.RecordException(ex);
                return 0;
            }
            _openFlag = true;
            _rxThread = new Thread(ReceiveLoop) { IsBackground = true };
            _rxThread.Start();
            return 1;
        }

        public void Close()
        {
            if (!_openFlag) return;
            _openFlag = false;
            _rxThread.Join(2000);
            int errors = 0;
            try
            {
                _driver.icsneoClosePort(_handle, ref errors);
            }
            catch (Exception ex)
            {
                ExceptionRecord.RecordException(ex);
            }
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// Applies the channel settings of the device's type: channels on or off, bit rates and
        /// terminal resistors.
        /// </summary>
        public void ApplyDeviceChannel()
        {
            var channels = DeviceChannel[DeviceType];
            foreach (var pair in channels.Where(x => x.Key != eNetWorkID.NONE))
            {
                eNetWorkID net = pair.Key;
                DeviceChannelSetting set = pair.Value;
                bool isLin = net.ToString().Contains("LIN");
                int rate = int.Parse(set.cantypes.ToString().Replace("Baud_", ""));
                switch (_deviceInfo.DeviceType)
                {
                    case (int)eDeviceType.FENDAREN:
                        if (net == eNetWorkID.CAN1 || net == eNetWorkID.CAN2)
                        {
                            _driver.fendarenSetBaudCAN((byte)net, (uint)set.cantypes, 0, 0, set.state);
                            _driver.fendarenSwitchTerminalRes(net, set.resState);
                        }
                        else if (net == eNetWorkID.LIN1 || net == eNetWorkID.LIN2)
                        {
                            _driver.fendarenSetBaudLIN((uint)net, (uint)set.lintypes);
                        }
                        break;
                    case (int)eDeviceType.CAEAVC02A:
                        if (net >= eNetWorkID.CAN1 && net <= eNetWorkID.CAN5)
                        {
                            _driver.fendarenSetNetStatus(net, set.state);
                            if (!set.state) break;
                            _driver.caeavc02aSetBaudCAN(net, (uint)set.cantypes);
                            _driver.caeavc02aSetBaudCANFD(net, (uint)set.canfdtypes);
                            _driver.fendarenSwitchTerminalRes(net, set.resState);
                        }
                        else if (isLin && net >= eNetWorkID.LIN1)
                        {
                            _driver.fendarenSetNetStatus(net, set.state);
                            if (set.state) _driver.caeavc02aSetBaudLIN(net, (uint)set.lintypes);
                        }
                        break;
                    case (int)HardwareTypes.FIRE:
                    case (int)HardwareTypes.VALUECAN3:
                    case (int)HardwareTypes.VALUECAN4:
                    case (int)HardwareTypes.ValueCAN2:
                        if (set.state && !isLin && net.ToString().Contains("CAN"))
                        {
                            _driver.icsneoSetBitRate(_handle, rate, (int)net);
                        }
                        break;
                }
            }
            RelayOpenDeviceChannel = channels;
        }
        #endregion

        #region receive
        private void ReceiveLoop()
        {
            icsSpyMessage[] msgs = new icsSpyMessage[20000];
            while (_openFlag)
            {
                try
                {
                    _driver.icsneoWaitForRxMessagesWithTimeOut(_handle, 100);
                    int count = 0, errors = 0;
                    if (_driver.icsneoGetMessages(_handle, ref msgs, ref count, ref errors) == 0) continue;
                    for (int i = 0; i < count; i++)
                    {
                        double time = 0;
                        _driver.icsneoGetTimeStampForMsg(_handle, ref msgs[i], ref time);
                        MessageDetail md = new MessageDetail(msgs[i], time);
                        if (msgs[i].ExtraDataPtrEnabled == 1)
                        {
                            _driver.icsneoFreeExtraDataGchandle();
                        }
                        OnReceived(md);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionRecord.RecordException(ex);
                    Thread.Sleep(100);
                }
            }
        }

        private void OnReceived(MessageDetail md)
        {
            lock (RxMsgItems) RxMsgItems.Add(md);
            lock (_logItems) _logItems.Add(md);
            lock (Rcv_CicleMsgDic) Rcv_CicleMsgDic[md.ArbId] = md;
            _dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => ShowmsgItems.Add(md)));

            bool isLin = md.Network.ToString().Contains("LIN");
            int id = Convert.ToInt32(md.ArbId, 16);
            if (isLin && (id & 0x3F) == _linRxId && md.Network == _linRxNet && md.DataBytes.StartsWith(_linRxData))
            {
                _linRxEvent.Set();
            }
            if (id != _singleRxId || (_singleRxNet != "" && !md.Network.ToString().Contains(_singleRxNet))) return;
            byte[] data = md.DataBytes.Split(' ').Where(x => x != "").Select(x => byte.Parse(x, NumberStyles.HexNumber)).ToArray();
            int pci = data.Length > 0 ? data[0] >> 4 : -1;
            if (pci == 3)
            {
                _flowControlEvent.Set();
            }
            else if (pci == 1 && data.Length > 1)
            {
                // A first frame: its length, then the consecutive frames fill MultiFrameData.
                lock (MultiFrameData)
                {
                    MultiFrameData.Clear();
                    _multiFrameLength = (data[0] & 0x0F) << 8 | data[1];
                    MultiFrameData.AddRange(data.Skip(2));
                }
                if (TxFlowControlAutoSend)
                {
                    TxFrame(_lastTxId, new byte[] { 0x30, 0x00, 0x00, 0, 0, 0, 0, 0 }, _lastTxNet, false);
                }
            }
            else if (pci == 2)
            {
                lock (MultiFrameData)
                {
                    MultiFrameData.AddRange(data.Skip(1));
                    if (MultiFrameData.Count >= _multiFrameLength && Regex.IsMatch(md.DataBytes, _singleRxPattern))
                    {
                        _singleRxEvent.Set();
                    }
                }
            }
            else if (Regex.IsMatch(md.DataBytes, _singleRxPattern))
            {
                _singleRxEvent.Set();
            }
        }

        /// <summary>
        /// Waits for frames from id whose data matches pattern; netstr (empty for any) limits the
        /// network by name.
        /// </summary>
        public void SetSingleRxInfo(int id, string pattern, string netstr)
        {
            _singleRxPattern = pattern;
            _singleRxNet = netstr;
            _singleRxId = id;
            _singleRxEvent.Reset();
        }

        /// <summary>
        /// True when a frame set by SetSingleRxInfo (a whole multi-frame reply) came within ms.
        /// </summary>
        public bool WaitForFrameRx(int ms)
        {
            return _singleRxEvent.WaitOne(ms);
        }

        /// <summary>
        /// Waits for the LIN frame id on net whose data starts with the given hex text.
        /// </summary>
        public void SetLinMsgRxInfo(byte id, string data, eNetWorkID net)
        {
            _linRxData = data;
            _linRxNet = net;
            _linRxId = id & 0x3F;
            _linRxEvent.Reset();
        }

        public bool WaitForLinMsgRx(int ms)
        {
            return _linRxEvent.WaitOne(ms);
        }

        public void ClearMessage()
        {
            lock (RxMsgItems) RxMsgItems.Clear();
            lock (Rcv_CicleMsgDic) Rcv_CicleMsgDic.Clear();
            _dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => ShowmsgItems.Clear()));
        }

        /// <summary>
        /// Appends the frames received since the last save to the CSV log.
        /// </summary>
        public void SaveMsgLog()
        {
            List<MessageDetail> items;
            lock (_logItems)
            {
                items = _logItems.ToList();
                _logItems.Clear();
            }
            File.AppendAllLines(FireConfigMode.instance.CsvFilePath, items.Select(x => string.Join(",", DeviceString, x.TimeStamp, x.Network, x.ArbId, x.DataBytes)));
        }
        #endregion

        #region send
        /// <summary>
        /// Sends count copies of msg on net. isLin and isCanFd set the protocol; otherwise the
        /// protocol msg carries is kept (CAN when none).
        /// </summary>
        public int TxMessages(icsSpyMessage msg, int count, bool isLin, eNetWorkID net, bool linChecksumErr = false, bool isXtd = false, bool fdSwitch = false, bool busError = false, bool isCanFd = false)
        {
            if (!_openFlag) return 0;
            msg.NetworkID = (byte)net;
            if (isLin) msg.Protocol = (byte)eProtocol.LIN;
            else if (isCanFd) msg.Protocol = (byte)eProtocol.CAN_FD;
            else if (msg.Protocol == 0) msg.Protocol = (byte)eProtocol.CAN;
            if (isXtd) msg.StatusBitField |= 0x4;
            if (fdSwitch) msg.StatusBitField3 |= (int)eETHERNETFlags3.ETHERNET_FDMULTISPEED_ENABLED_FLAG;
            if (busError) msg.StatusBitField |= (int)eSWCANFlags.SWCAN_BUSERROR_ENABLED_FLAG;
            return _driver.icsneoTxMessages(_handle, ref msg, (int)net, count, linChecksumErr);
        }

        /// <summary>
        /// Sends an IIC frame to the address in msg.NetworkID; read and stop travel in
        /// StatusBitField4 bits 0x1 and 0x2.
        /// </summary>
        public int TxIICMessages(icsSpyMessage msg, bool isRead, bool isNoStop)
        {
            if (!_openFlag) return 0;
            msg.Protocol = (byte)eProtocol.IIC;
            msg.StatusBitField4 |= (isRead ? 0x1 : 0) | (isNoStop ? 0x2 : 0);
            return _driver.icsneoTxMessages(_handle, ref msg, msg.NetworkID, 1);
        }

        private int TxFrame(int id, byte[] data, eNetWorkID net, bool isLin, bool linChecksumErr = false, bool isXtd = false, bool fdSwitch = false)
        {
            byte[] b = new byte[Math.Max(8, data.Length)];
            data.CopyTo(b, 0);
            icsSpyMessage msg = new icsSpyMessage
            {
                ArbIDOrHeader = id,
                NumberBytesData = (byte)data.Length,
                Data1 = b[0], Data2 = b[1], Data3 = b[2], Data4 = b[3], Data5 = b[4], Data6 = b[5], Data7 = b[6], Data8 = b[7],
            };
            System.Runtime.InteropServices.GCHandle handle = default(System.Runtime.InteropServices.GCHandle);
            if (data.Length > 8)
            {
                handle = System.Runtime.InteropServices.GCHandle.Alloc(b, System.Runtime.InteropServices.GCHandleType.Pinned);
                msg.ExtraDataPtrEnabled = 1;
                msg.iExtraDataPtr = handle.AddrOfPinnedObject();
            }
            try
            {
                _lastTxId = id;
                _lastTxNet = net;
                return TxMessages(msg, 1, isLin, net, linChecksumErr, isXtd, fdSwitch, false, !isLin && data.Length > 8);
            }
            finally
            {
                if (handle.IsAllocated) handle.Free();
            }
        }

        private static byte[] ParseHex(string data)
        {
            return (data ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(x => byte.Parse(x, NumberStyles.HexNumber)).ToArray();
        }

        private static eNetWorkID NetOf(string netstr, out bool isLin)
        {
            byte net = 0;
            isLin = netstr.Contains("LIN");
            if (isLin) FireConfigMode.instance.NetstrLin(netstr, ref net);
            else FireConfigMode.instance.NetstrCan(netstr, ref net);
            return (eNetWorkID)net;
        }

        /// <summary>
        /// Sends one frame given as hex text ("02 10 03") on the channel netstr. A CAN frame is
        /// padded to 8 bytes with fillByte when isFillto8bytes is set; the device adds the LIN
        /// checksum unless isLinAutoChecksum is false.
        /// </summary>
        public int TxMsgString(int id, string data, string fillByte, bool isXtd, bool isLinAutoChecksum, bool fdSwitch, string netstr)
        {
            bool isLin;
            eNetWorkID net = NetOf(netstr, out isLin);
            List<byte> bytes = ParseHex(data).ToList();
            if (!isLin && isFillto8bytes)
            {
                byte fill = string.IsNullOrEmpty(fillByte) ? (byte)0 : byte.Parse(fillByte, NumberStyles.HexNumber);
                while (bytes.Count < 8) bytes.Add(fill);
            }
            return TxFrame(id, bytes.ToArray(), net, isLin, !isLinAutoChecksum, isXtd, fdSwitch);
        }

        /// <summary>
        /// Sends a LIN slave response; checksumErr sends it with a wrong checksum.
        /// </summary>
        public int TxSlaveMsgString(int id, string data, eNetWorkID net, bool checksumErr)
        {
            return TxFrame(id, ParseHex(data), net, true, checksumErr);
        }

        /// <summary>
        /// Sends a diagnostic request over ISO-TP: data starts with its length byte, as the
        /// script text gives it. After the first frame the receiver's flow control (from the id set
        /// by SetSingleRxInfo) is awaited; consecutive frames follow stmin ms apart.
        /// </summary>
        public int TxMultiFrameString(int id, string data, bool fill, byte fillbyte, int stmin, string netstr)
        {
            bool isLin;
            eNetWorkID net = NetOf(netstr, out isLin);
            byte[] bytes = ParseHex(data);
            List<byte[]> frames = new List<byte[]> { new byte[] { 0x10 }.Concat(bytes.Take(7)).ToArray() };
            for (int pos = 7, n = 1; pos < bytes.Length; pos += 7, n++)
            {
                frames.Add(new byte[] { (byte)(0x20 | (n & 0x0F)) }.Concat(bytes.Skip(pos).Take(7)).ToArray());
            }
            if (fill)
            {
                frames = frames.Select(f => f.Concat(Enumerable.Repeat(fillbyte, 8 - f.Length)).ToArray()).ToList();
            }
            _flowControlEvent.Reset();
            if (TxFrame(id, frames[0], net, false) == 0) return 0;
            if (frames.Count > 1 && !_flowControlEvent.WaitOne(1000)) return 0;
            foreach (byte[] frame in frames.Skip(1))
            {
                Thread.Sleep(stmin);
                if (TxFrame(id, frame, net, false) == 0) return 0;
            }
            return 1;
        }

        /// <summary>
        /// Sends a LIN diagnostic request to nad in frames id (0x3C): data starts with its length
        /// byte; up to 6 bytes go in one frame, longer requests in a first frame and consecutive
        /// frames stmin ms apart.
        /// </summary>
        public int TxMultiLinFrameString(byte nad, string data, int id, bool fill, byte fillbyte, int stmin, string netstr)
        {
            bool isLin;
            eNetWorkID net = NetOf(netstr, out isLin);
            byte[] bytes = ParseHex(data);
            int length = bytes.Length > 0 ? bytes[0] : 0;
            byte[] payload = bytes.Skip(1).ToArray();
            List<byte[]> frames = new List<byte[]>();
            if (length <= 6)
            {
                frames.Add(new byte[] { nad, (byte)length }.Concat(payload).ToArray());
            }
            else
            {
                frames.Add(new byte[] { nad, (byte)(0x10 | length >> 8), (byte)length }.Concat(payload.Take(5)).ToArray());
                for (int pos = 5, n = 1; pos < payload.Length; pos += 6, n++)
                {
                    frames.Add(new byte[] { nad, (byte)(0x20 | (n & 0x0F)) }.Concat(payload.Skip(pos).Take(6)).ToArray());
                }
            }
            foreach (byte[] frame in frames)
            {
                byte[] f = fill ? frame.Concat(Enumerable.Repeat(fillbyte, 8 - frame.Length)).ToArray() : frame;
                if (TxFrame(id, f, net, true) == 0) return 0;
                Thread.Sleep(stmin);
            }
            return 1;
        }
        #endregion

        #region LIN schedule, versions, firmware, CT01B
        public int fendarenSetLinScheduleStop(byte net) { return _driver.fendarenSetLinScheduleStop(net); }
        public int fendarenSetLinScheduleCount(byte num, byte net) { return _driver.fendarenSetLinScheduleCount(num, net); }
        public int fendarenSetLinScheduleInfo(byte index, int MsgId, int delay, byte net) { return _driver.fendarenSetLinScheduleInfo(index, MsgId, delay, net); }
        public int fendarenSetLinScheduleMsgData(MessageInfo msgInfo, eNetWorkID net) { return _driver.fendarenSetLinScheduleMsgData(msgInfo, net); }
        public int fendarenSetLinScheduleSendID(int MsgId, byte net) { return _driver.fendarenSetLinScheduleSendID(MsgId, net); }
        public int fendarenSetLinScheduleStart(byte net) { return _driver.fendarenSetLinScheduleStart(net); }

        /// <summary>
        /// Reads the versions; the type name is the hardware version up to its '-'.
        /// </summary>
        public void AskDeviceVersion()
        {
            DeviceHardVersion = _driver.fendarenAsk4HardVision();
            DeviceFirmwareVersion = _driver.fendarenAsk4Vision();
            DeviceTypeName = DeviceHardVersion.Contains("-") ? DeviceHardVersion.Split('-')[0] : DeviceType.ToString();
        }

        public bool fendarenIsSendLeadCommand() { return _driver.fendarenIsSendLeadCommand(); }
        public bool fendarenLoadBin(byte[] bins, bool flash) { return _driver.fendarenLoadBin(bins, flash); }
        public int caeact01bTx(byte[] b, bool isautocrc) { return _driver.caeact01bTx(b, isautocrc); }
        public List<byte> caeact01brxValues() { return _driver.caeact01brxValues(); }
        public void caeact01brxValuesClear() { _driver.caeact01brxValuesClear(); }
        public List<byte> caeact01brxlastValues() { return _driver.caeact01brxlastValues(); }
        #endregion
    }
}
