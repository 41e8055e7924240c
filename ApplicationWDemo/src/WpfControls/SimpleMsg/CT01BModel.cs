/*
 * A WPF view model built on MVVM Light that configures a device whose type is 转CAN, 转RS485 or
 * 转以太网: it exposes bindable settings, the device-type and CAN baud-rate choices, a filter table
 * and two device images, and wires commands to handlers. The save command builds three byte frames
 * in order, each starting 0xAA with a length byte and ending in a 0 byte: receive on/off, device
 * type (with two 3-byte big-endian baud rates for 转CAN), and filter list. Frames read from the
 * device go the other way: CreateSpanel rebuilds the baud-rate controls in Spanel, and
 * CreateFilter fills FilterItems, each caching the last frame it was given. IntToByte and
 * ByteToInt do the big-endian packing both directions share. A worker thread started in the
 * constructor is aborted from the finalizer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using System.Windows;
using ExceptionRecords;
using System.Collections.ObjectModel;
using Can;
using GalaSoft.MvvmLight.Command;
using System.Windows.Controls;
using System.Windows.Data;
using System.IO;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using WpfClassLibrary;
using System.Threading;
namespace WpfControls.SimpleMsg
{   
    /// <summary>
    /// 简单消息处理
    /// </summary>
    public class CT01BModel : ViewModelBase
    {
        /// <summary>
        /// Panel that CreateSpanel fills with the baud-rate controls; SetDeviceTypeFunc reads its
        /// first two children back, so it must be assigned before either runs.
        /// </summary>
        public StackPanel Spanel = null;
        public PortWind_CT01BControl pwid { get; set; }

        /// <summary>
        /// Field initializers run first, so ZCanDefined and DeviceTypevaluebyte are already filled
        /// here. The two baud-rate lists are separate copies of ZCanDefined, so each combo box owns
        /// its own collection. The initial device type is written to the backing field, so no
        /// PropertyChanged is raised for it.
        /// </summary>
        public CT01BModel()
        {
            _ZCanDefinedItem = new ObservableCollection<string>(ZCanDefined);
            _ZCanDefinedItem2 = new ObservableCollection<string>(ZCanDefined);
            IsTxCrcFill = true;
            ThreadsFunc();
            SendICommand = new RelayCommand(SendFunc);
            ClearTxValueICommand = new RelayCommand(ClearTxValueFunc);
            ClearRxValueICommand = new RelayCommand(ClearRxValueFunc);
            SetOnceSaveICommand = new RelayCommand(SetOnceSaveFunc);
            SetReflashICommand = new RelayCommand(SetReflashFunc);
            SetDeviceTypeICommand = new RelayCommand(SetDeviceTypeFunc);
            OpenRxValuesICommand = new RelayCommand(OpenRxValuesFunc);
            CloseRxValuesICommand = new RelayCommand(CloseRxValuesFunc);
            _DeviceTypeitem = new ObservableCollection<string>();
            foreach (var kv in DeviceTypevaluebyte)
                _DeviceTypeitem.Add(kv.Key);
            // Needs DeviceTypevaluebyte to hold at least one entry, otherwise the indexer throws;
            // the value is the first key in the dictionary's enumeration.
            _DeviceTypevalue = _DeviceTypeitem[0];
            ListLog = new List<string>();
        }

        /// <summary>
        /// Runs on the finalizer thread when the model is collected and aborts the worker thread
        /// started in the constructor.
        /// </summary>
        ~CT01BModel()
        {
            ThreadAbout();
        }
        
        #region Command方法集合
        /// <summary>
        /// Each command is created once in the constructor and runs its handler with no parameter
        /// and no CanExecute check.
        /// </summary>
        public RelayCommand SendICommand { get; private set; }
        public RelayCommand ClearTxValueICommand { get; private set; }
        public RelayCommand ClearRxValueICommand { get; private set; }
        public RelayCommand SetOnceSaveICommand { get; private set; }
        public RelayCommand SetReflashICommand { get; private set; }
        public RelayCommand SetDeviceTypeICommand { get; private set; }
        public RelayCommand OpenRxValuesICommand { get; private set; }
        public RelayCommand CloseRxValuesICommand { get; private set; }
        #endregion

        #region ViewModelbinding属性
        /// <summary>
        /// 运行状态
        /// </summary>
        private bool _IsOpen = false;
        public bool IsOpen
        {
            get { return _IsOpen; }
            set { _IsOpen = value;
            this.RaisePropertyChanged("IsOpen"); }
        }

        /// <summary>
        /// 开启debug模式
        /// </summary>
        private Visibility _IsDebugVisibility = Visibility.Collapsed;
        public Visibility IsDebugVisibility
        {
            get { return _IsDebugVisibility; }
            set
            {
                _IsDebugVisibility = value;
                this.RaisePropertyChanged("IsDebugVisibility");
            }
        }
       
        /// <summary>
        /// 定时发送
        /// </summary>
        private bool _IsTimerSend = false;
        public bool IsTimerSend
        {
            get { return _IsTimerSend; }
            set { _IsTimerSend = value;
            this.RaisePropertyChanged("IsTimerSend"); }
        }
        /// <summary>
        /// 定时发送时长值
        /// </summary>
        private string _SendTimeValue = null;
        public string SendTimeValue
        {
            get { return _SendTimeValue; }
            set { _SendTimeValue = value;
            this.RaisePropertyChanged("SendTimeValue"); }
        }
        /// <summary>
        /// 发送新行控制
        /// </summary>
        private bool _IsSendNewLine = false;
        public bool IsSendNewLine
        {
            get { return _IsSendNewLine; }
            set { _IsSendNewLine = value;
            this.RaisePropertyChanged("IsSendNewLine"); }
        }
        /// <summary>
        /// 发送16进制
        /// </summary>
        private bool _IsTx16 = false;
        public bool IsTx16
        {
            get { return _IsTx16; }
            set { _IsTx16 = value;
            this.RaisePropertyChanged("IsTx16"); }
        }
        /// <summary>
        /// 发送帧数
        /// </summary>
        private string _SendTxCount = null;
        public string SendTxCount
        {
            get { return _SendTxCount; }
            set { _SendTxCount = value;
            this.RaisePropertyChanged("SendTxCount"); }
        }
        /// <summary>
        /// 接收帧
        /// </summary>
        private string _SendRxCount = null;
        public string SendRxCount
        {
            get { return _SendRxCount; }
            set { _SendRxCount = value;
            this.RaisePropertyChanged("SendRxCount"); }
        }
        /// <summary>
        /// 接收16进制
        /// </summary>
        private bool _IsRx16 = false;
        public bool IsRx16
        {
            get { return _IsRx16; }
            set { _IsRx16 = value;
            this.RaisePropertyChanged("IsRx16"); }
        }
        /// <summary>
        /// 接收时间戳
        /// </summary>
        private bool _IsRxTimestamp = false;
        public bool IsRxTimestamp
        {
            get { return _IsRxTimestamp; }
            set { _IsRxTimestamp = value;
            this.RaisePropertyChanged("IsRxTimestamp"); }
        }
        /// <summary>
        /// 发送填充crc
        /// </summary>
        private bool _IsTxCrcFill = false;
        public bool IsTxCrcFill
        {
            get { return _IsTxCrcFill; }
            set { _IsTxCrcFill = value;
            this.RaisePropertyChanged("IsTxCrcFill"); }
        }
        /// <summary>
        /// 滤波使能
        /// </summary>
        private bool _IsFilterState = false;
        public bool IsFilterState
        {
            get { return _IsFilterState; }
            set { _IsFilterState = value;
            this.RaisePropertyChanged("IsFilterState"); }
        }

        /// <summary>
        /// 当前设备类型提示
        /// </summary>
        private string _LabelCurrentDeviceType = "";
        public string LabelCurrentDeviceType
        {
            // The getter wraps the stored text in a caption, so reading this property and writing
            // the result back nests the caption twice; setters should pass only the bare device
            // type, and the same holds for the two version labels below.
            get { return "当前设备类型：【"+_LabelCurrentDeviceType+ "】"; }
            set { _LabelCurrentDeviceType = value; this.RaisePropertyChanged("LabelCurrentDeviceType"); }
        }
        /// <summary>
        /// 当前软件版本
        /// </summary>
        private string _LabelSoftwareVersion = "";
        public string LabelSoftwareVersion
        {
            get { return "软件版本：【" + _LabelSoftwareVersion + "】"; }
            set { _LabelSoftwareVersion = value; this.RaisePropertyChanged("LabelSoftwareVersion"); }
        }
        /// <summary>
        /// 当前硬件版本
        /// </summary>
        private string _LabelHardwareVersion = "";
        public string LabelHardwareVersion
        {
            get { return "硬件版本：【" + _LabelHardwareVersion + "】"; }
            set { _LabelHardwareVersion = value; this.RaisePropertyChanged("LabelHardwareVersion"); }
        }
       
        /// <summary>
        /// 接收显示区赋值
        /// </summary>
        private string _Log = null;
        public string Log
        {
            get { return _Log; }
            set {
                _Log = value;
                this.RaisePropertyChanged("Log"); }
        }

        public List<string> ListLog { get; set; }

        /// <summary>
        /// 发送显示区赋值
        /// </summary>
        private string _TxValue = null;
        public string TxValue
        {
            get { return _TxValue; }
            set {
                _TxValue = value;
                this.RaisePropertyChanged("TxValue"); }
        }

        private ObservableCollection<PortWind_CT01BControlc> _SendFuncItems = new ObservableCollection<PortWind_CT01BControlc>();
        /// <summary>
        /// 常规发送列表赋值
        /// </summary>
        public ObservableCollection<PortWind_CT01BControlc> SendFuncItems
        {
            get { return _SendFuncItems; }
            set { _SendFuncItems = value;
            this.RaisePropertyChanged("SendFuncItems"); }
        }

        /// <summary>
        /// 被选择的发送列表项
        /// </summary>
        private object _SelSendFuncItem = "";
        public object SelSendFuncItem
        {
            get { return _SelSendFuncItem; }
            set { _SelSendFuncItem= value;
            this.RaisePropertyChanged("SelSendFuncItem"); }
        }
        /// <summary>
        /// 被选择的发送列表项的索引
        /// </summary>
        private int _SelSendFuncindex = 0;
        public int SelSendFuncindex
        {
            get { return _SelSendFuncindex; }
            set
            {
                _SelSendFuncindex = value;
                this.RaisePropertyChanged("SelSendFuncindex");
            }
        }


        private ObservableCollection<string> _DeviceTypeitem = new ObservableCollection<string>();
        /// <summary>
        /// 设备类型列表赋值
        /// </summary>
        public ObservableCollection<string> DeviceTypeitem
        {
            get { return _DeviceTypeitem; }
            set { _DeviceTypeitem = value;
            this.RaisePropertyChanged("DeviceTypeitem"); }
        }
        /// <summary>
        /// 设备类型列表，字段-byte值
        /// </summary>
        public Dictionary<string, byte> DeviceTypevaluebyte = new Dictionary<string, byte>() {
            {"转CAN",1 },{"转RS485",2 },{"转以太网",3 }
        };
        /// <summary>
        /// For each device type, index 0 is the image path for Images and index 1 for Imagec; the
        /// keys must match those of DeviceTypevaluebyte because LoadDeviceTypeImagesc looks both up
        /// with the same key.
        /// </summary>
        public Dictionary<string, List<string>> DeviceTypevalueimage = new Dictionary<string, List<string>>()
        {
            {"转CAN",new List<string>{ "Image/CAEACT01B/GCAN-206s.jpeg", "Image/CAEACT01B/GCAN-206c.jpeg"} },
            {"转RS485",new List<string>{ "Image/CAEACT01B/GCAN-204s.jpeg", "Image/CAEACT01B/GCAN-204c.jpeg"}},
            {"转以太网",new List<string>{ "Image/CAEACT01B/GCAN-205s.jpeg", "Image/CAEACT01B/GCAN-205c.jpeg" } }

        };
        /// <summary>
        /// 设备类型
        /// </summary>
        private string _DeviceTypevalue = "";
        public string DeviceTypevalue
        {
            get { return _DeviceTypevalue; }
            set { _DeviceTypevalue = value;
            this.RaisePropertyChanged("DeviceTypevalue"); }
        }

        /// <summary>
        /// 开启/关闭接收信息
        /// </summary>
        private bool _IsOpenRxValues = false;
        /// <summary>
        /// Only records the choice; OpenStateRxValues turns it into byte 4 of the receive frame
        /// during a save.
        /// </summary>
        public bool IsOpenRxValues
        {
            get { return _IsOpenRxValues; }
            set { _IsOpenRxValues = value; this.RaisePropertyChanged("IsOpenRxValues"); }
        }

        private ObservableCollection<FilterMsgClass> _FilterItems = new ObservableCollection<FilterMsgClass>();
        /// <summary>
        /// 滤波表
        /// </summary>
        public ObservableCollection<FilterMsgClass> FilterItems
        {
            get
            {
                return _FilterItems;
            }
            set
            {
                // Raises only when a different collection instance is assigned; changes inside the
                // collection are reported by ObservableCollection itself.
                if (_FilterItems != value)
                {
                    _FilterItems = value;
                    this.RaisePropertyChanged("FilterItems");
                }
            }
        }

        private object _FilterValue;
        /// <summary>
        /// 滤波使能值
        /// </summary>
        public object FilterValue
        {
            get { return _FilterValue; }
            set
            {
                // object != compares references, so a new boxed value equal to the old one still
                // counts as a change and raises the event.
                if (_FilterValue != value)
                {
                    _FilterValue = value;
                    this.RaisePropertyChanged("FilterValue");
                }
            }
        }

        /// <summary>
        /// IMG路径
        /// </summary>
        private BitmapSource _Images;
        public BitmapSource Images
        {
            get { return _Images; }
            set
            {
                _Images = value;
                this.RaisePropertyChanged("Images");
            }
        }
        /// <summary>
        /// IMG路径
        /// </summary>
        private BitmapSource _Imagec;
        public BitmapSource Imagec
        {
            get { return _Imagec; }
            set
            {
                _Imagec = value;
                this.RaisePropertyChanged("Imagec");
            }
        }

        private ObservableCollection<string> _ZCanDefinedItem = new ObservableCollection<string>();
        /// <summary>
        /// CAN波特率列表赋值
        /// </summary>
        public ObservableCollection<string> ZCanDefinedItem
        {
            get { return _ZCanDefinedItem; }
            set
            {
                _ZCanDefinedItem = value; 
                this.RaisePropertyChanged("ZCanDefinedItem");
            }
        }
        /// <summary>
        /// Display order of the baud-rate choices; each entry is also a key in ZCanDefinedDic,
        /// which maps it to bits per second, with UNDEFINED mapping to 0.
        /// </summary>
        public ObservableCollection<string> ZCanDefined = new ObservableCollection<string>() {"Baud_20K", "Baud_33333", "Baud_50K", "Baud_62500", "Baud_83333", "Baud_100K", "Baud_125K", "Baud_250K", "Baud_500K", "Baud_800K", "Baud_1M", "UNDEFINED"};
        /// <summary>
        /// Used in both directions: SetDeviceTypeFunc turns the selected name into a rate, and
        /// CreateSpanel finds the name for a received rate. The largest value, 1000000 (0x0F4240),
        /// fits the 3 bytes the frame reserves per rate.
        /// </summary>
        public Dictionary<string, int> ZCanDefinedDic = new Dictionary<string, int>() {
            {"Baud_20K",20000 },{"Baud_33333",33333 },{"Baud_50K",50000 },{"Baud_62500",62500 },{ "Baud_83333", 83333 },{ "Baud_100K",100000 },{ "Baud_125K",125000 },{ "Baud_250K",250000 },{ "Baud_500K",500000 },{ "Baud_800K",800000 },{ "Baud_1M",1000000 },{ "UNDEFINED",0 }
        };
        

        private string _ZCanDefinedvalue = "";
        /// <summary>
        /// CAN波特率
        /// </summary>
        public string ZCanDefinedvalue
        {
            get { return _ZCanDefinedvalue; }
            set
            {
                _ZCanDefinedvalue = value;
                this.RaisePropertyChanged("ZCanDefinedvalue");
            }
        }
        private ObservableCollection<string> _ZCanDefinedItem2 = new ObservableCollection<string>();
        /// <summary>
        /// CAN波特率列表赋值
        /// </summary>
        public ObservableCollection<string> ZCanDefinedItem2
        {
            get { return _ZCanDefinedItem2; }
            set
            {
                _ZCanDefinedItem2 = value;
                this.RaisePropertyChanged("ZCanDefinedItem2");
            }
        }

        private string _ZCanDefinedvalue2 = "";
        /// <summary>
        /// CAN波特率
        /// </summary>
        public string ZCanDefinedvalue2
        {
            get { return _ZCanDefinedvalue2; }
            set
            {
                _ZCanDefinedvalue2 = value;
                this.RaisePropertyChanged("ZCanDefinedvalue2");
            }
        }

        /// <summary>
        /// Last device-type frame and last filter frame handed to CreateSpanel and CreateFilter;
        /// each is reused when those methods get null.
        /// </summary>
        public List<byte> Lastreadmsg2 = new List<byte>();
        public List<byte> Lastreadmsg3 = new List<byte>();
        #endregion

        #region 按键事件方法
        /// <summary>
        /// 发送操作
        /// </summary>
        public void SendFunc()
        {
            try
            {
                // Parses TxValue as space-separated hex bytes: "01 A0 ff" gives {0x01, 0xA0,
                // 0xFF}, and with IsTxCrcFill a trailing 0 is appended, giving four bytes. A token
                // that is not hex, or is above FF such as 100, makes Convert.ToByte throw; the
                // catch records the exception and shows its message.
                if (TxValue == "")
                    return;
                var Txvals = TxValue.Split(' ');
                var Txvalss = Array.ConvertAll(Txvals, x => Convert.ToByte(x, 16));
                
                if (IsTxCrcFill)
                {
                    var ltx = Txvalss.ToList();
                    ltx.Add(0);
                    Txvalss = ltx.ToArray();

                }
            }
            catch (Exception ex)
            {
                ExceptionRecord.RecordException(ex);
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 清空发送操作
        /// </summary>
        public void ClearTxValueFunc()
        {
            TxValue = "";
        }
        /// <summary>
        /// 清空接收操作
        /// </summary>
        public void ClearRxValueFunc()
        {
            try
            {
                Log = "";
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 设置项的一次保存操作
        /// </summary>
        public void SetOnceSaveFunc()
        {
            try
            {
                // The frames are built in this order: receive on/off, device type, filter.
                // SetDeviceTypeFunc has its own catch, so its failures never reach here, but a bad
                // hex ID in SetFilterFunc throws out to this catch and the confirmation box is
                // skipped.
                OpenStateRxValues();//设置开启/关闭接收
                SetDeviceTypeFunc();//设置初始化设备类型
                SetFilterFunc();//设置过滤值
                MessageBox.Show("等待系统指示灯重新闪烁后\n在重新上电后才可生效");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 设置项的刷新操作
        /// </summary>
        public void SetReflashFunc()
        {
            try
            {
                // InitReadDevice records and rethrows its exceptions, so they surface here as a
                // message box.
                InitReadDevice();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 设置项的设备类型使能
        /// </summary>
        public void SetDeviceTypeFunc()
        {

            try
            {
                // Throws KeyNotFoundException when DeviceTypevalue is not one of the three keys;
                // the catch below turns that into a message box.
                byte vbyte = DeviceTypevaluebyte[DeviceTypevalue];
                byte[] txvals = new byte[0];
                switch (DeviceTypevalue)
                {
                    case "转CAN":
                        // Relies on CreateSpanel having added the CAN1 control at index 0 and CAN2
                        // at index 1; with fewer than two children the indexer throws and the
                        // catch reports it.
                        PortWind_CT01BControlc pc1 = Spanel.Children[0] as PortWind_CT01BControlc;
                        PortWind_CT01BControlc pc2 = Spanel.Children[1] as PortWind_CT01BControlc;
                        // Fallback rates when a name is not in ZCanDefinedDic: CAN1 then encodes
                        // as 00 00 00 and CAN2 as 00 00 01.
                        int can1band = 0;
                        int can2band = 1;
                        
                        // Stay all zero when the matching control is missing, so the frame still
                        // has its 12 bytes.
                        byte[] can1bandbb = new byte[3] ;
                        byte[] can2bandbb = new byte[3];
                        if (pc1!=null) {
                            if (ZCanDefinedDic.ContainsKey(ZCanDefinedvalue))
                                can1band = ZCanDefinedDic[ZCanDefinedvalue];
                            // Packs the rate into 3 big-endian bytes: Baud_500K gives 500000 =
                            // 0x07A120, so 07 A1 20.
                            can1bandbb = IntToByte(can1band, 3);
                        }
                        if (pc2 != null)
                        {
                            if (ZCanDefinedDic.ContainsKey(ZCanDefinedvalue2))
                                can2band = ZCanDefinedDic[ZCanDefinedvalue2];
                            can2bandbb = IntToByte(can2band, 3);
                        }
                        // Layout: 0xAA, total length 12 (matching the array), 1, 0x01 (the receive
                        // and filter frames carry 0x03 and 0x02 in this slot), the type byte, CAN1
                        // rate in bytes 5 to 7, CAN2 rate in bytes 8 to 10, and a final 0.
                        // CreateSpanel reads the rates back from the same offsets.
                        txvals = new byte[12] { 0xaa, 12, 1, 0x01, vbyte, can1bandbb[0], can1bandbb[1], can1bandbb[2], can2bandbb[0], can2bandbb[1], can2bandbb[2], 0 };
                        break;
                    // For the other device types txvals stays empty.
                    case "转RS485":
                        break;
                    case "转以太网":
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 设置/取消接收信息
        /// </summary>
        public void OpenRxValuesFunc()
        {
            IsOpenRxValues = true;
        }
        public void CloseRxValuesFunc()
        {
            IsOpenRxValues = false;
        }
        /// <summary>
        /// 开启debug模式
        /// </summary>
        public void DebugContentFunc()
        {
            IsDebugVisibility = Visibility.Visible;
        }
        /// <summary>
        /// 开启/关闭接收信息
        /// </summary>
        public void OpenStateRxValues()
        {

            // Frame AA 06 01 03 xx 00, where xx is 01 when receiving is enabled and 00 otherwise;
            // the second byte equals the frame's six bytes.
            byte byVOpenStateRxValues = IsOpenRxValues?(byte)0x01:(byte)0x00;
            var byvals = new byte[] { 0xAA, 0x06, 0x01, 0x03, byVOpenStateRxValues, 0x00 };
        }

        #endregion

        #region Binding事件方法
        private void Update_Click()
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            if (openFileDialog.ShowDialog() == true)
            {
                // EndsWith is case-sensitive, so a file ending in .BIN is ignored.
                if (openFileDialog.SafeFileName.EndsWith(".bin"))
                {
                    // The first 40 bytes are read as the header; the second ReadBytes asks for the
                    // whole stream length but returns only what remains, which is Length minus 40
                    // bytes for a file longer than the header.
                    int headlen = 40;
                    string filename = openFileDialog.FileName;
                    StreamReader streamreader = new StreamReader(filename);
                    BinaryReader binaryreader = new BinaryReader(streamreader.BaseStream);
                    byte[] headfilef = binaryreader.ReadBytes(headlen);
                    byte[] filef = binaryreader.ReadBytes((int)streamreader.BaseStream.Length);
                }
            }
        }
        #endregion

        #region 方法
        #region 滤波设置
        /// <summary>
        /// 设置项的Filter使能
        /// </summary>
        private void SetFilterFunc()
        {
            // With filtering on and rows present, builds AA, length, 01, 02, 01, row count, then 8
            // bytes per row (two 4-byte encoded IDs), then 0. With filtering on but no rows,
            // nothing is built; with filtering off, the fixed six-byte disabled frame is built.
            if (IsFilterState)
            {
                var lcount = FilterItems.Count();
                if (lcount == 0)
                    return;
                var byvals = new List<byte>() { 0xAA, 0x06, 0x01, 0x02, 0x01 };//滤波有效
                byvals.Add((byte)FilterItems.Count());
                foreach (var x in FilterItems)
                {
                    // Empty ID fields are written back as "0" on the row itself, so the table
                    // shows 0 after a save.
                    if (x.IDValue1 == "")
                        x.IDValue1 = "0";
                    // A base-16 parse accepts an optional 0x prefix, which is the form
                    // CreateFilter writes, so read-back values save unchanged; any other non-hex
                    // text throws.
                    int x1 = Convert.ToInt32(x.IDValue1, 16);
                    if (x.IDValue2 == "")
                        x.IDValue2 = "0";
                    int x2 = Convert.ToInt32(x.IDValue2, 16);
                    // IDs above 2047 (0x7FF, the 11-bit range) are encoded as extended: shifted
                    // left 3 with bit 2 set, so 0x800 becomes 0x4004, bytes 00 00 40 04. Standard
                    // IDs sit in the top 11 bits: 0x123 << 21 = 0x24600000, bytes 24 60 00 00.
                    // CreateFilter reverses both by testing bit 2.
                    if (x1 > 2047)
                    {
                        x1 = x1 <<3;
                        x1 = x1 | 4;
                    }
                    else
                    {
                        x1 = x1 << 21;
                    }

                    var xb1 = IntToByte(x1, 4);
                    byvals.Add(xb1[0]);
                    byvals.Add(xb1[1]);
                    byvals.Add(xb1[2]);
                    byvals.Add(xb1[3]);
                    // Same encoding for the second ID of the pair.
                    if (x2 > 2047)
                    {
                        x2 = x2 << 3;
                        x2 = x2 | 4;
                    }
                    else
                    {
                        x2 = x2 << 21;
                    }
                    var xb2 = IntToByte(x2, 4);
                    byvals.Add(xb2[0]);
                    byvals.Add(xb2[1]);
                    byvals.Add(xb2[2]);
                    byvals.Add(xb2[3]);
                }
                // The trailing 0 is added before the length is patched in, so byte 1 counts every
                // byte: one row gives 5 + 1 + 8 + 1 = 15.
                byvals.Add(0);
                byvals[1] = (byte)byvals.Count();
            }
            else
            {

                // Disabled frame: byte 4 is 00, and no count or rows follow.
                byte[] byvals = new byte[] { 0xAA, 0x06, 0x01, 0x02, 0x00, 0x00 };//滤波无效
            }

        }
        #endregion
        #endregion

        #region 驱动方法
        public void Init( )
        {
            // Each call appends three more send-list rows, each holding this model in ctm; calling
            // it twice leaves six rows.
            for (int i = 0; i < 3; i++)
            {
                PortWind_CT01BControlc pc = new PortWind_CT01BControlc();
                pc.ctm = this;
                
                SendFuncItems.Add(pc);
            }
        }
        #endregion

        #region ReadDevice & Parsing Methods
        /// <summary>
        /// 刷新Device
        /// </summary>
        public void InitReadDevice()
        {
            // Any exception is recorded before being rethrown, so callers such as SetReflashFunc
            // still see it.
            try
            {
            }
            catch (Exception ex)
            {
                ExceptionRecord.RecordException(ex);
                throw ex;
            }
        }

        #endregion
        #region 线程处理
        /// <summary>
        /// Worker thread created in the constructor; ThreadAbout, called from the finalizer, aborts
        /// it.
        /// </summary>
        private Thread th;
        /// <summary>
        /// 开线程
        /// </summary>
        public void ThreadsFunc()
        {
            // Started at once as a foreground thread, the default, so while it runs it keeps the
            // process alive.
            th = new Thread(new ThreadStart(() =>
            {
            }));
            th.Start();
        }

        public void ThreadAbout()
        {
            if (th != null)
            {
                try
                {
                    // Every exception from Abort is swallowed, so the finalizer never fails here,
                    // including on runtimes where Abort is unsupported and throws.
                    th.Abort();
                }
                catch { }
            }
        }
        private Thread th2;
        /// <summary>
        /// 开线程
        /// </summary>
        public void ThreadsFunc2()
        {
            // Each call replaces th2, so ThreadAbout2 can reach only the thread from the latest
            // call.
            th2 = new Thread(new ThreadStart(() =>
            {
            }));
            th2.Start();
        }

        public void ThreadAbout2()
        {
            if (th2 != null)
            {
                try
                {
                    th2.Abort();
                }
                catch { }
            }
        }
        #endregion
        #region 实用方法
        public void LoadDeviceTypeImagesc()
        {
            try
            {

                // A type that is not a key falls back to the first entry of DeviceTypeitem, which
                // the constructor filled from the same keys.
                var selval = DeviceTypevalue;
                if (!DeviceTypevaluebyte.ContainsKey(selval))
                    selval = DeviceTypeitem[0];
                var  imgf =  DeviceTypevalueimage[selval];
                // Index 0 of the path pair goes to Images, index 1 to Imagec.
                CreateImagef(imgf[0], true);
                CreateImagef(imgf[1], false);


            }
            catch (Exception ex)
            {
                ExceptionRecord.RecordException(ex);
            }
        }

        /// <summary>
        /// 更新图片
        /// </summary>
        /// <param name="fff"></param>
        /// <param name="ims"></param>
        public void CreateImagef(string fff, bool ims)
        {
            try
            {
                // When File.Exists is false for fff nothing is loaded and the previous image
                // stays.
                if (File.Exists(fff))
                {
                    BitmapImage bmp = new BitmapImage();
                    using (FileStream fs = File.OpenRead(System.AppDomain.CurrentDomain.BaseDirectory + fff))//这里的地址一定是翻译过的地址
                    {
                        bmp.BeginInit();//开始初始化
                        // OnLoad makes EndInit read the whole image into memory, so the bitmap
                        // stays usable after the using block closes the stream.
                        bmp.CacheOption = BitmapCacheOption.OnLoad;//设置项
                        bmp.StreamSource = fs;//关联流
                        bmp.EndInit();//初始化结束
                        // ims picks the target: true sets Images, false sets Imagec.
                        if (ims)
                            Images = bmp;
                        else
                            Imagec = bmp;

                    }
                   
                }
            }
            catch (Exception ex)
            {
                ExceptionRecord.RecordException(ex);
            }
        }
        #endregion
        /// <summary>
        /// 更新设置区
        /// </summary>
        public void CreateSpanel(List<byte> lc2 = null)
        {
            if (DeviceTypevalue == null && DeviceTypevalue == "")
                return;
            // A null argument reuses the cached frame; a non-null one replaces the cache, so a
            // later call with no argument redraws from it.
            if (lc2 == null)
                lc2 = Lastreadmsg2;
            else
                Lastreadmsg2 = lc2;

            // An empty frame leaves the panel untouched, since the clear below has not run yet.
            if (Lastreadmsg2.Count() == 0)
                return;
            try
            {
                // Assumes Spanel is assigned and the frame has at least 11 bytes; any failure in
                // this block is swallowed by the empty catch, possibly after the panel was already
                // cleared.
                Spanel.Children.Clear();

                switch (DeviceTypevalue)
                {

                    case "转CAN":
                        // Rates come from the offsets SetDeviceTypeFunc writes: bytes 07 A1 20
                        // give 500000.
                        int can1band = ByteToInt(new byte[] { lc2[5], lc2[6], lc2[7] });
                        int can2band = ByteToInt(new byte[] { lc2[8], lc2[9], lc2[10] });
                        PortWind_CT01BControlc p1 = new PortWind_CT01BControlc();
                        p1.texttitle.Visibility = Visibility.Visible;
                        p1.textbutton.Visibility = Visibility.Collapsed;
                        p1.textcont.Visibility = Visibility.Collapsed;
                        p1.textcont2.Visibility = Visibility.Visible;
                        // The bindings carry no source, so they resolve against the control's
                        // DataContext; CAN1 binds to ZCanDefinedItem and ZCanDefinedvalue, CAN2 to
                        // the second pair.
                        p1.textcont2.SetBinding(ItemsControl.ItemsSourceProperty,new Binding("ZCanDefinedItem"));
                        p1.textcont2.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new Binding("ZCanDefinedvalue"));
                        p1.texttitle.Content = "CAN1波特率：";
                        // Reverse lookup by value: 500000 selects Baud_500K. With no match
                        // FirstOrDefault returns a default pair whose Key is null, so the current
                        // selection is kept.
                        var can1bandstr = ZCanDefinedDic.FirstOrDefault(x=>x.Value == can1band);
                        if (can1bandstr.Key != null)
                            ZCanDefinedvalue = can1bandstr.Key;
                        p1.ctm = this;

                        PortWind_CT01BControlc p2 = new PortWind_CT01BControlc();
                        p2.texttitle.Visibility = Visibility.Visible;
                        p2.textbutton.Visibility = Visibility.Collapsed;
                        p2.textcont.Visibility = Visibility.Collapsed;
                        p2.textcont2.Visibility = Visibility.Visible;
                        p2.textcont2.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("ZCanDefinedItem2"));
                        p2.textcont2.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new Binding("ZCanDefinedvalue2"));
                        p2.texttitle.Content = "CAN2波特率：";
                        var can2bandstr = ZCanDefinedDic.FirstOrDefault(x => x.Value == can2band);
                        if (can2bandstr.Key != null)
                            ZCanDefinedvalue2 = can2bandstr.Key;
                        p2.ctm = this;
                        // Added in this order so CAN1 is child 0 and CAN2 child 1, the indexes
                        // SetDeviceTypeFunc reads.
                        Spanel.Children.Add(p1);
                        Spanel.Children.Add(p2);
                        break;
                    case "转RS485":
                        break;
                    case "转以太网":
                        break;
                    default:
                        break;
                }
            }
            catch {
            }
        }

        /// <summary>
        /// 整形转换为byte数组
        /// </summary>
        /// <param name="ivalue"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public byte[] IntToByte(int ivalue, int index=4)
        {
            // Big-endian packing of the low index bytes: IntToByte(500000, 3) gives 07 A1 20.
            // Higher bytes are dropped, so with index 3 a value above 0xFFFFFF loses its top byte.
            byte[] b = new byte[index];
            for (int i =0;i<index;i++)
            {
                b[i] = (byte)((ivalue >> ((index - i - 1) * 8)) & 0xFF);
            }
            return b;
        }
        /// <summary>
        /// byte数组转换为整形
        /// </summary>
        /// <param name="ivalue"></param>
        /// <returns></returns>
        public int ByteToInt(byte[] ivalue)
        {
            // Inverse of IntToByte: the first byte is the most significant, so {0x07, 0xA1, 0x20}
            // gives 500000. Four bytes whose first is 0x80 or more give a negative int.
            int index = 0;
            for (int i = 0; i < ivalue.Length; i++)
                index = index |(( ivalue[i] << (8 * (ivalue.Length - i - 1))));
            return index;
        }


        /// <summary>
        /// 把接收到的滤波设置数据赋值到滤波表
        /// </summary>
        public void CreateFilter(List<byte> lc3)
        {
            // The table is cleared before any check, so an early return leaves it empty.
            FilterItems.Clear();
            if (DeviceTypevalue == null && DeviceTypevalue == "")
                return;
            // Same caching as CreateSpanel: null reuses Lastreadmsg3, anything else replaces it.
            if (lc3 == null)
                lc3 = Lastreadmsg3;
            else
                Lastreadmsg3 = lc3;
            // Byte 4 is the enable flag SetFilterFunc writes; 0 means filtering off and no rows
            // follow.
            if (lc3[4] == 0)
                return;
            // Byte 5 is the row count and each row takes 8 bytes from offset 6, so the frame needs
            // at least 6 + 8 × count bytes; a shorter list throws out of this method, which has no
            // catch.
            var lcont = lc3[5];
            for (int i=0;i< lcont;i++)
            {
                FilterMsgClass fmc = new FilterMsgClass();
                
                int f1 = ByteToInt(new byte[] { lc3[6 + i * 8], lc3[6 + i * 8 + 1], lc3[6 + i * 8 + 2], lc3[6 + i * 8 + 3] });
                int f2 = ByteToInt(new byte[] { lc3[6+ i*8+4], lc3[6 + i * 8 + 5], lc3[6 + i * 8 + 6], lc3[6 + i * 8 + 7] });
                // Bit 2 marks an extended ID: 00 00 40 04 is 0x4004, and 0x4004 >> 3 = 0x800.
                // Otherwise the ID sits in the top 11 bits: 0x24600000 >> 21 = 0x123. The masks
                // matter because >> on int keeps the sign: 0x7FF << 21 is negative, shifts back to
                // -1, and & 0x7FF recovers 0x7FF.
                if ((f1 & 0x04) == 4)
                {
                    f1 =( f1 >> 3)&0x1FFFFFFF;
                }
                else
                {
                    f1 =( f1 >> 21)& 0x7FF;
                }
                if ((f2 & 0x04) == 4)
                {
                    f2 =( f2 >> 3 ) & 0x1FFFFFFF;
                }
                else
                {
                    f2 = (f2 >> 21)&0x7FF;
                }
                // Rows are numbered from 1, and IDs are shown as 0x-prefixed hex, which
                // SetFilterFunc parses back unchanged.
                fmc.Indexc = i + 1;
                fmc.IDValue1 ="0x"+ f1.ToString("X").ToUpper();
                fmc.IDValue2 = "0x" + f2.ToString("X").ToUpper();
                FilterItems.Add(fmc);
            }
        }
    }
}
