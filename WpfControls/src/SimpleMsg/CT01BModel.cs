/*
 * Backs a WPF panel that sends raw hex bytes to an open device, shows what it receives, and reads
 * and writes the device's settings: device type, two CAN baud rates, ID filters and whether it
 * reports received data. Each frame the class builds itself starts with 0xAA. It holds its total
 * length at index 1, 0x01 at index 2 and a command code at index 3 (0x00 versions, 0x01 type and
 * rates, 0x02 filters, 0x03 reporting), and it ends with 0x00. InitReadDevice sends the read
 * requests one by one and turns each reply into labels, the rate controls in Spanel, the filter
 * list and the report flag; SetOnceSaveFunc sends the edited values back using the same byte
 * layouts. A thread started in the constructor polls the device's receive list and appends changes
 * to ListLog and Log, while ThreadsFunc2 can resend TxValue on a timer. Spanel must be assigned
 * before CreateSpanel or SetDeviceTypeFunc runs, and DeviceTypevalue must be set before the panel,
 * images and filters are built.
 */
using ExceptionRecords;
using WelreTia;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace WpfControls.SimpleMsg
{
    public class CT01BModel : ViewModelBase
    {
        /// <summary>
        /// Compared with curDevice.DeviceInfo.DeviceType in Update_Click; any other device type is
        /// refused there with a message.
        /// </summary>
        private const int VC02ADeviceType = 0x400001;

        /// <summary>
        /// 设备对象
        /// </summary>
        public FendarenNeoDevice curDevice;
        public PortWind_CT01BControl pwid
        {
            get;
            set;
        }
        public GalaSoft.MvvmLight.Command.RelayCommand SendICommand
        {
            get;
            private set;
        }
        public GalaSoft.MvvmLight.Command.RelayCommand ClearTxValueICommand
        {
            get;
            private set;
        }
        public GalaSoft.MvvmLight.Command.RelayCommand ClearRxValueICommand
        {
            get;
            private set;
        }
        public GalaSoft.MvvmLight.Command.RelayCommand SetOnceSaveICommand
        {
            get;
            private set;
        }
        public GalaSoft.MvvmLight.Command.RelayCommand SetReflashICommand
        {
            get;
            private set;
        }
        public GalaSoft.MvvmLight.Command.RelayCommand SetDeviceTypeICommand
        {
            get;
            private set;
        }
        public GalaSoft.MvvmLight.Command.RelayCommand OpenRxValuesICommand
        {
            get;
            private set;
        }
        public GalaSoft.MvvmLight.Command.RelayCommand CloseRxValuesICommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Must be assigned before CreateSpanel or SetDeviceTypeFunc runs; CreateSpanel fills it
        /// with the two rate controls, and SetDeviceTypeFunc reads them back by index in that
        /// order.
        /// </summary>
        public StackPanel Spanel;

        /// <summary>
        /// Polling thread created by ThreadsFunc; ThreadAbout aborts it.
        /// </summary>
        private Thread th = null;

        public CT01BModel(FendarenNeoDevice cd)
        {
            // Field initializers have already run, so ZCanDefined is filled here; each combo gets
            // its own collection built from it, so the two rate lists are separate objects.
            this._ZCanDefinedItem = new ObservableCollection<string>(ZCanDefined);
            this._ZCanDefinedItem2 = new ObservableCollection<string>(ZCanDefined);

            curDevice = cd;
            IsTxCrcFill = true;

            // Starts polling before the commands exist; the thread reads curDevice.OpenFlag first
            // and exits at once if the device is not open yet, in which case nothing received
            // reaches Log until ThreadsFunc is called again.
            ThreadsFunc();

            SendICommand = new RelayCommand(() => SendFunc());
            ClearTxValueICommand = new RelayCommand(() => ClearTxValueFunc());
            ClearRxValueICommand = new RelayCommand(() => ClearRxValueFunc());
            SetOnceSaveICommand = new RelayCommand(() => SetOnceSaveFunc());
            SetReflashICommand = new RelayCommand(() => SetReflashFunc());
            SetDeviceTypeICommand = new RelayCommand(() => SetDeviceTypeFunc());
            OpenRxValuesICommand = new RelayCommand(() => OpenRxValuesFunc());
            CloseRxValuesICommand = new RelayCommand(() => CloseRxValuesFunc());

            _DeviceTypeitem = new ObservableCollection<string>();

            foreach (KeyValuePair<string, byte> item in this.DeviceTypevaluebyte)
            {
                _DeviceTypeitem.Add(item.Key);
            }
            // The first device type name becomes the default selection; the indexer throws if
            // DeviceTypevaluebyte has no entries.
            _DeviceTypevalue = _DeviceTypeitem[0];

            this.ListLog = new List<string>();
        }


        /// <summary>
        /// The polling delegate captures this, so the object stays reachable while th runs and this
        /// finalizer only runs after that loop has returned; th2 is not touched here.
        /// </summary>
        ~CT01BModel()
        {
            this.ThreadAbout();
        }

        private bool _IsOpen;
        public bool IsOpen
        {
            get
            {
                return this._IsOpen;
            }
            set
            {
                this._IsOpen = value;
                this.RaisePropertyChanged("IsOpen");
            }
        }

        private bool _IsTimerSend;
        public bool IsTimerSend
        {
            get
            {
                return this._IsTimerSend;
            }
            set
            {
                this._IsTimerSend = value;
                this.RaisePropertyChanged("IsTimerSend");
            }
        }

        private string _SendTimeValue;
        public string SendTimeValue
        {
            get
            {
                return this._SendTimeValue;
            }
            set
            {
                this._SendTimeValue = value;
                this.RaisePropertyChanged("SendTimeValue");
            }
        }

        private bool _IsSendNewLine;
        public bool IsSendNewLine
        {
            get
            {
                return this._IsSendNewLine;
            }
            set
            {
                this._IsSendNewLine = value;
                this.RaisePropertyChanged("IsSendNewLine");
            }
        }

        private bool _IsTx16;
        public bool IsTx16
        {
            get
            {
                return this._IsTx16;
            }
            set
            {
                this._IsTx16 = value;
                this.RaisePropertyChanged("IsTx16");
            }
        }

        private string _SendTxCount;
        public string SendTxCount
        {
            get
            {
                return this._SendTxCount;
            }
            set
            {
                this._SendTxCount = value;
                this.RaisePropertyChanged("SendTxCount");
            }
        }

        private string _SendRxCount;
        public string SendRxCount
        {
            get
            {
                return this._SendRxCount;
            }
            set
            {
                this._SendRxCount = value;
                this.RaisePropertyChanged("SendRxCount");
            }
        }

        private bool _IsRx16;
        public bool IsRx16
        {
            get
            {
                return this._IsRx16;
            }
            set
            {
                this._IsRx16 = value;
                this.RaisePropertyChanged("IsRx16");
            }
        }

        private bool _IsRxTimestamp;
        public bool IsRxTimestamp
        {
            get
            {
                return this._IsRxTimestamp;
            }
            set
            {
                this._IsRxTimestamp = value;
                this.RaisePropertyChanged("IsRxTimestamp");
            }
        }

        private bool _IsTxCrcFill;
        public bool IsTxCrcFill
        {
            get
            {
                return this._IsTxCrcFill;
            }
            set
            {
                this._IsTxCrcFill = value;
                this.RaisePropertyChanged("IsTxCrcFill");
            }
        }

        private bool _IsFilterState;
        public bool IsFilterState
        {
            get
            {
                return this._IsFilterState;
            }
            set
            {
                this._IsFilterState = value;
                this.RaisePropertyChanged("IsFilterState");
            }
        }




        /// <summary>
        /// The getter wraps the stored text in a fixed prefix and brackets, so readers get the
        /// decorated string and a null value reads back as empty brackets; InitReadDevice relies on
        /// this when it matches type names with Contains.
        /// </summary>
        private string _LabelCurrentDeviceType = "";
        public string LabelCurrentDeviceType
        {
            get
            {
                return "当前设备类型：【" + this._LabelCurrentDeviceType+"】";
                }
            set
            {
            this._LabelCurrentDeviceType = value;
                this.RaisePropertyChanged("LabelCurrentDeviceType");
            }
        }

        private string _LabelSoftwareVersion = "";
        public string LabelSoftwareVersion
        {
            get
            {
                return "软件版本：【" + this._LabelSoftwareVersion+"】";
            }
            set
            {
                this._LabelSoftwareVersion = value;
                this.RaisePropertyChanged("LabelSoftwareVersion");
            }
        }

        private string _LabelHardwareVersion = "";
        public string LabelHardwareVersion
        {
            get
            {
                return "硬件版本：【" + this._LabelHardwareVersion + "】";
            }
            set
            {
                this._LabelHardwareVersion = value;
                this.RaisePropertyChanged("LabelHardwareVersion");
            }
        }

        private string _Log;
        public string Log
        {
            get
            {
                return this._Log;
            }
            set
            {
                this._Log = value;
                this.RaisePropertyChanged("Log");
            }
        }
        /// <summary>
        /// One entry per change seen by the polling thread; Log is these entries joined with
        /// spaces.
        /// </summary>
        public List<string> ListLog
        {
            get;set;
        }

        private string _TxValue;
        public string TxValue
        {
            get
            {
                return this._TxValue;
            }
            set
            {
                this._TxValue = value;
                this.RaisePropertyChanged("TxValue");
            }
        }

        private ObservableCollection<PortWind_CT01BControlc> _SendFuncItems = new ObservableCollection<PortWind_CT01BControlc>();
        public ObservableCollection<PortWind_CT01BControlc> SendFuncItems
        {
            get
            {
                return this._SendFuncItems;
            }
            set
            {
                this._SendFuncItems = value;
                this.RaisePropertyChanged("SendFuncItems");
            }
        }

        private object _SelSendFuncItem = "";
        public object SelSendFuncItem
        {
            get
            {
                return this._SelSendFuncItem;
            }
            set
            {
                this._SelSendFuncItem = value;
                this.RaisePropertyChanged("SelSendFuncItem");
            }
        }

        private int _SelSendFuncindex;
        public int SelSendFuncindex
        {
            get
            {
                return this._SelSendFuncindex;
            }
            set
            {
                this._SelSendFuncindex = value;
                this.RaisePropertyChanged("SelSendFuncindex");
            }
        }


        private ObservableCollection<string> _DeviceTypeitem = new ObservableCollection<string>();
        public ObservableCollection<string> DeviceTypeitem
        {
            get
            {
                return this._DeviceTypeitem;
            }
            set
            {
                this._DeviceTypeitem = value;
                this.RaisePropertyChanged("DeviceTypeitem");
            }
        }

        /// <summary>
        /// 翻译使用
        /// </summary>
        public Dictionary<string, byte> DeviceTypevaluebyte = new Dictionary<string, byte>()
        {
            { "转CAN",1 },
            { "转RS485",2 },
            { "转以太网",3 },
        };

        /// <summary>
        /// For each device type, LoadDeviceTypeImagesc loads the first path into Images and the
        /// second into Imagec; CreateImagef resolves the paths under the application base
        /// directory.
        /// </summary>
        public Dictionary<string, List<string> > DeviceTypevalueimage = new Dictionary<string, List<string> >()
        {
            { "转CAN",new List<string>() { "Image/RJ28/RJ28CAN-BRs.jpeg","Image/RJ28/RJ28CAN-BRc.jpeg" } },
            { "转RS485",new List<string>() { "Image/RJ28/RJ281CANs.jpeg","Image/RJ28/RJ281CANc.jpeg" } },
            { "转以太网",new List<string>() { "Image/RJ28/RJ286CANs.jpeg","Image/RJ28/RJ286CANc.jpeg" } },
        };

        private string _DeviceTypevalue = "";
        public string DeviceTypevalue
        {
            get
            {
                return this._DeviceTypevalue;
            }
            set
            {
                this._DeviceTypevalue = value;
                this.RaisePropertyChanged("DeviceTypevalue");
            }
        }



        /// <summary>
        /// Local flag only: OpenRxValuesFunc and CloseRxValuesFunc flip it, and the device receives
        /// the value only when SetOnceSaveFunc sends OpenStateRxValues.
        /// </summary>
        private bool _IsOpenRxValues;
        public bool IsOpenRxValues
        {
            get
            {
                return this._IsOpenRxValues;
            }
            set
            {
                this._IsOpenRxValues = value;
                this.RaisePropertyChanged("IsOpenRxValues");
            }
        }


        /// <summary>
        /// Filter ID pairs: SetFilterFunc encodes them into a frame and CreateFilter rebuilds them
        /// from a device reply.
        /// </summary>
        private ObservableCollection<FilterMsgClass> _FilterItems = new ObservableCollection<FilterMsgClass>();
        public ObservableCollection<FilterMsgClass> FilterItems
        {
            get
            {
                return _FilterItems;
            }
            set
            {
                if (this._FilterItems != value)
                {
                    this._FilterItems = value;

                    this.RaisePropertyChanged("FilterItems"); //值改变时激发的事件
                }
            }
        }

        private object _FilterValue;
        public object FilterValue
        {
            get
            {
                return _FilterValue;
            }
            set
            {
                // On object this is a reference comparison, so an equal value in a different box
                // still raises the event.
                if (this._FilterValue != value)
                {
                    this._FilterValue = value;

                    this.RaisePropertyChanged("FilterValue"); //值改变时激发的事件
                }
            }
        }

        private Visibility _IsDebugVisibility = Visibility.Collapsed;
        public Visibility IsDebugVisibility
        {
            get
            {
                return this._IsDebugVisibility;
            }
            set
            {
                this._IsDebugVisibility = value;
                this.RaisePropertyChanged("IsDebugVisibility");
            }

        }
        private BitmapSource _Images;
        public BitmapSource Images
        {
            get { return this._Images; }
            set
            {
                this._Images = value;
                RaisePropertyChanged("Images");
            }
        }
        private BitmapSource _Imagec;
        public BitmapSource Imagec
        {
            get { return this._Imagec; }
            set
            {
                this._Imagec = value;
                RaisePropertyChanged("Imagec");
            }
        }


        /// <summary>
        /// Display names for the rate combos; a selection is sent with its rate only if it is also
        /// a key in ZCanDefinedDic.
        /// </summary>
        public ObservableCollection<string> ZCanDefined = new ObservableCollection<string>()
        {
            "Baud_20K","Baud_33333","Baud_50K","Baud_62500","Baud_83333","Baud_100K","Baud_125K","Baud_250K","Baud_500K","Baud_800K","Baud_1M",
            "UNDEFINED"
        };
        /// <summary>
        /// Rate value for each name, sent and read as three big-endian bytes; the largest, 1000000,
        /// fits under the three-byte limit of 16777215, and UNDEFINED maps to 0.
        /// </summary>
        public Dictionary<string,int> ZCanDefinedDic = new Dictionary<string, int>()
        {
            {"Baud_20K", 20000 },{ "Baud_33333", 33333 },{ "Baud_50K", 50000 },{ "Baud_62500", 62500 },{ "Baud_83333", 83333 },{ "Baud_100K", 100000 },
            {"Baud_125K", 125000 },{ "Baud_250K", 250000 },{ "Baud_500K", 500000 },{ "Baud_800K", 800000 },{ "Baud_1M", 1000000 },
            {"UNDEFINED", 0 },
        };

        private ObservableCollection<string> _ZCanDefinedItem = new ObservableCollection<string>();
        public ObservableCollection<string> ZCanDefinedItem
        {
            get
            {
                return this._ZCanDefinedItem;
            }
            set
            {
                this._ZCanDefinedItem = value;
                this.RaisePropertyChanged("ZCanDefinedItem");
            }
        }
        /// <summary>
        /// Selected CAN1 name, bound to the first control CreateSpanel builds; ZCanDefinedvalue2
        /// plays the same role for CAN2.
        /// </summary>
        private string _ZCanDefinedvalue = "";
        public string ZCanDefinedvalue
        {
            get
            {
                return this._ZCanDefinedvalue;
            }
            set
            {
                this._ZCanDefinedvalue = value;
                this.RaisePropertyChanged("ZCanDefinedvalue");
            }
        }
        private ObservableCollection<string> _ZCanDefinedItem2 = new ObservableCollection<string>();
        public ObservableCollection<string> ZCanDefinedItem2
        {
            get
            {
                return this._ZCanDefinedItem2;
            }
            set
            {
                this._ZCanDefinedItem2 = value;
                this.RaisePropertyChanged("ZCanDefinedItem2");
            }
        }
        private string _ZCanDefinedvalue2 = "";
        public string ZCanDefinedvalue2
        {
            get
            {
                return this._ZCanDefinedvalue2;
            }
            set
            {
                this._ZCanDefinedvalue2 = value;
                this.RaisePropertyChanged("ZCanDefinedvalue2");
            }
        }


        /// <summary>
        /// 发送
        /// </summary>
        public void SendFunc()
        {
            try
            {
                // Nothing is sent while the device is closed, so a timed send from ThreadsFunc2 is
                // also a no-op then.
                if (!this.curDevice.OpenFlag)
                {
                    return;
                }

                // TxValue starts null, and null passes this check and makes Split throw, which
                // ends in the catch below.
                if (this.TxValue == "")
                {
                    return;
                }
                // Tokens are split on single spaces and each is read as one hex byte, so "AA 05
                // 01" gives {0xAA, 0x05, 0x01}; a double space leaves an empty token, and that, a
                // value above FF or non-hex text makes Convert.ToByte throw.
                string[] strs = this.TxValue.Split(' ');
                byte[] va = Array.ConvertAll(strs, x => Convert.ToByte(x, 16));
                    // When set, one zero byte is appended, so the example becomes {0xAA, 0x05,
                    // 0x01, 0x00}, the same trailing 0x00 that every frame the class builds itself
                    // carries when sent with true.
                    if (this.IsTxCrcFill)
                {
                    List<byte> tmp = va.ToList();
                    tmp.Add(0);
                    va = tmp.ToArray();
                }
                // IsTxCrcFill is passed on as the second argument, so the device call sees the
                // same choice that decided the appended byte.
                this.curDevice.caeact01bTx(va, this.IsTxCrcFill);
            }
            catch (Exception ex)
            {
                ExceptionRecord.RecordException(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 清除发送内容（框内容）
        /// </summary>
        public void ClearTxValueFunc()
        {
            this.TxValue = "";
        }
        /// <summary>
        /// 清除接收内容（框内容）
        /// </summary>
        public void ClearRxValueFunc()
        {
            try
            {
                // The device buffer is cleared before the log; the polling thread then sees the
                // count drop to zero, resets its snapshot and logs nothing, so later bytes are
                // compared against an empty list.
                this.curDevice.caeact01brxValuesClear();
                this.ListLog.Clear();
                this.Log = "";
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 输出配置
        /// </summary>
        public void SetOnceSaveFunc()
        {
            try
            {
                // Sends report state, device type and filters in that order. SetDeviceTypeFunc
                // catches its own errors, so a failure there shows its message and the rest still
                // runs; an exception from OpenStateRxValues or SetFilterFunc lands here and skips
                // the later steps and the final notice.
                this.OpenStateRxValues();
                this.SetDeviceTypeFunc();
                this.SetFilterFunc();
                MessageBox.Show("等待系统指示灯重新闪烁后\n在重新上电后才可生效");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 刷新设备
        /// </summary>
        public void SetReflashFunc()
        {
            try
            {
                // InitReadDevice records and rethrows, so a short or missing reply ends the
                // refresh at the failing step, with the labels set by earlier steps kept, and its
                // message is shown here.
                this.InitReadDevice();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 输出设备类型
        /// </summary>
        public void SetDeviceTypeFunc()
        {
            try
            {
                // The indexer throws KeyNotFoundException for a name outside DeviceTypevaluebyte,
                // which the catch shows; otherwise the code is 1, 2 or 3.
                byte value = this.DeviceTypevaluebyte[this.DeviceTypevalue];

                byte[] tmp = new byte[0];
                // Only the CAN type builds and sends a frame; for the other types the method sends
                // nothing.
                switch (this.DeviceTypevalue)
                {
                    case "转CAN":
                        {
                            // Children[1] needs at least two children, which CreateSpanel adds for
                            // this type; with fewer, the index throws and the catch shows the
                            // message.
                            PortWind_CT01BControlc pZcan1 = this.Spanel.Children[0] as PortWind_CT01BControlc;
                            PortWind_CT01BControlc pZcan2 = this.Spanel.Children[1] as PortWind_CT01BControlc;

                            // When a selection is not in ZCanDefinedDic, both rates default to 0.
                            // If a control is missing, its three bytes stay zero.
                            int band1 = 0;
                            int band2 = 0;
                            byte[] band1b = new byte[3];
                            byte[] band2b = new byte[3];

                            if (pZcan1 != null)
                            {
                                if (this.ZCanDefinedDic.ContainsKey(this.ZCanDefinedvalue))
                                {
                                    band1 = this.ZCanDefinedDic[this.ZCanDefinedvalue];
                                }
                                band1b = this.IntToByte(band1, 3);
                            }

                            if (pZcan2 != null)
                            {
                                if (this.ZCanDefinedDic.ContainsKey(this.ZCanDefinedvalue2))
                                {
                                    band2 = this.ZCanDefinedDic[this.ZCanDefinedvalue2];
                                }
                                band2b = this.IntToByte(band2, 3);
                            }

                            // Twelve bytes with length 0x0C at index 1 and command 0x01 at index
                            // 3; for the CAN type with CAN1 at 500000 (07 A1 20) and CAN2 at
                            // 250000 (03 D0 90) the frame is AA 0C 01 01 01 07 A1 20 03 D0 90 00.
                            tmp = new byte[]{ 0xAA, 0x0C, 0x01, 0x01, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

                            tmp[4] = value;
                            tmp[5] = band1b[0];
                            tmp[6] = band1b[1];
                            tmp[7] = band1b[2];

                            tmp[8] = band2b[0];
                            tmp[9] = band2b[1];
                            tmp[10] = band2b[2];

                            this.curDevice.caeact01bTx(tmp, true);
                        }
                        break;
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
        /// 启用上报
        /// </summary>
        public void OpenRxValuesFunc()
        {
            this.IsOpenRxValues = true;
        }
        /// <summary>
        /// 关闭上报
        /// </summary>
        public void CloseRxValuesFunc()
        {
            this.IsOpenRxValues = false;
        }

        /// <summary>
        /// 打开调试界面
        /// </summary>
        public void DebugContentFunc()
        {
            this.IsDebugVisibility = Visibility.Visible;
        }

        /// <summary>
        /// 启用/关闭上报
        /// </summary>
        public void OpenStateRxValues()
        {
            // Frame AA 06 01 03, then 01 to enable or 00 to disable reports, then the trailing 00;
            // InitReadDevice reads the same setting back with command 0x03.
            byte value = this.IsOpenRxValues ? (byte)0x01 : (byte)0x00;
            byte[] tmp = new byte[] { 0xAA, 0x06, 0x01, 0x03, 0x00, 0x00 };
            tmp[4] = value;
            this.curDevice.caeact01bTx(tmp, true);
        }

        /// <summary>
        /// 升级
        /// </summary>
        private void Update_Click()
        {
            // Accepts only a name ending in lower-case ".bin" (the check is case-sensitive, so
            // ".BIN" is ignored without a message), checks a 40-byte header and fixed body bytes,
            // then loads the body into the device.
            OpenFileDialog opd = new OpenFileDialog();
            if (opd.ShowDialog() == true)
            {
                if (opd.SafeFileName.EndsWith(".bin"))
                {
                    int buf = 40;
                    var path = opd.FileName;

                    // The BinaryReader works on the stream under the StreamReader; nothing has
                    // been read through the StreamReader, so reading starts at offset 0.
                    StreamReader sr = new StreamReader(path);
                    BinaryReader br = new BinaryReader(sr.BaseStream);
                    // The header is turned into text with Encoding.Default and must start with the
                    // expected prefix for this device type.
                    byte[] chk = br.ReadBytes(buf);
                    switch (this.curDevice.DeviceInfo.DeviceType)
                    {
                        case VC02ADeviceType:
                            {
                                if (!System.Text.Encoding.Default.GetString(chk, 0, chk.Length).StartsWith("CAEAVC02A-"))
                                {
                                    MessageBox.Show("请选择VC02A的固件！");
                                    return;
                                }
                            }
                            break;
                        default:
                            MessageBox.Show("无法升级的硬件");
                            return;
                    }

                    // The stream now sits at offset 40, so this returns only the remaining bytes
                    // (ReadBytes returns fewer than asked at end of file), and fileByte[6] is file
                    // offset 46.
                    byte[] fileByte = br.ReadBytes((int)sr.BaseStream.Length);

                    switch (this.curDevice.DeviceInfo.DeviceType)
                    {
                        case VC02ADeviceType:
                            // Body bytes 6, 7, 10, 11, 14 and 15 must each be 0x08 for their
                            // two-digit hex concatenation to match; a body shorter than 16 bytes
                            // throws IndexOutOfRangeException here, and this method has no catch.
                            if (fileByte[6].ToString("X2") + fileByte[7].ToString("X2")
                              + fileByte[10].ToString("X2") + fileByte[11].ToString("X2")
                              + fileByte[14].ToString("X2") + fileByte[15].ToString("X2") != "080808080808")
                            {
                                MessageBox.Show("请选择正确格式的文件！");
                                return;
                            }
                            // The result of fendarenIsSendLeadCommand is handed to
                            // fendarenLoadBin, whose true or false picks which message is shown.
                            bool upState = this.curDevice.fendarenIsSendLeadCommand();
                            if (this.curDevice.fendarenLoadBin(fileByte, upState))
                            {
                                MessageBox.Show("更新完成，请刷新设备重启");
                            }
                            else
                            {
                                MessageBox.Show("更新失败，已恢复成原版本");
                            }
                            return;
                        default:
                            MessageBox.Show("无法升级的硬件");
                            return;
                    }

                }
            }
        }

        /// <summary>
        /// 输出设置筛选
        /// </summary>
        private void SetFilterFunc()
        {
            // With filtering on but no items, nothing is sent, so the device keeps whatever filter
            // state it already had.
            if (this.IsFilterState)
            {
                if (this.FilterItems.Count() == 0)
                {
                    return;
                }

                // Layout: AA, length, 01, command 02, enabled flag 01, item count, eight bytes per
                // item, trailing 00.
                List<byte> tmp = new List<byte> { 0xAA, 0x06, 0x01, 0x02, 0x01 };
                // Count is cast to byte, so it is exact only up to 255 items.
                tmp.Add((byte)this.FilterItems.Count());

                foreach (var item in this.FilterItems)
                {
                    // An empty ID is written back as "0" on the item itself, so the grid shows 0
                    // after sending.
                    if (item.IDValue1 == "")
                    {
                        item.IDValue1 = "0";
                    }
                    // Base-16 parsing accepts the 0x prefix that CreateFilter writes, so a list
                    // read from the device can be sent back unchanged; other text throws out to
                    // SetOnceSaveFunc.
                    int id1 = Convert.ToInt32(item.IDValue1,16);
                    if (item.IDValue2 == "")
                    {
                        item.IDValue2 = "0";
                    }
                    int id2 = Convert.ToInt32(item.IDValue2,16);
                    //id1
                    if (id1 > 0x7FF)
                    {
                        // IDs above 0x7FF are treated as 29-bit: shifted up 3 with flag bit 0x04
                        // set, so 0x18FF1234 becomes 0xC7F891A4; the shift runs into the sign bit
                        // unchecked, and IntToByte still splits the bits correctly.
                        id1 = id1 << 3;
                        id1 = 0x04 | id1;
                    }
                    else
                    {
                        // IDs up to 0x7FF are placed at bit 21 with the flag clear, so 0x123
                        // becomes 0x24600000 and is sent as 24 60 00 00.
                        id1 = id1 << 21;
                    }

                    // Four big-endian bytes per ID and two IDs per item, eight bytes in all,
                    // matching what CreateFilter reads.
                    byte[] id1buf = this.IntToByte(id1);
                    tmp.Add(id1buf[0]);
                    tmp.Add(id1buf[1]);
                    tmp.Add(id1buf[2]);
                    tmp.Add(id1buf[3]);

                    //id2
                    if (id2 > 0x7FF)
                    {
                        // The second ID of the pair uses the same encoding as the first.
                        id2 = id2 << 3;
                        id2 = 0x04 | id2;
                    }
                    else
                    {
                        id2 = id2 << 21;
                    }

                    byte[] id2buf = this.IntToByte(id2);
                    tmp.Add(id2buf[0]);
                    tmp.Add(id2buf[1]);
                    tmp.Add(id2buf[2]);
                    tmp.Add(id2buf[3]);
                }

                tmp.Add(0x00);
                // Index 1 gets the total frame length: six header bytes, eight per item and the
                // trailing 00, so two items give 23; past 31 items the byte cast wraps.
                tmp[1] = (byte)tmp.Count();
                this.curDevice.caeact01bTx(tmp.ToArray(), true);
            }
            else
            {
                // Filtering off: AA 06 01 02 with flag 00 and the trailing 00.
                byte[] tmp = new byte[] { 0xAA, 0x06, 0x01, 0x02, 0x00, 0x00 };
                this.curDevice.caeact01bTx(tmp, true);
            }
        }

        /// <summary>
        /// Each call appends three more controls, each pointing back at this model through ctm;
        /// SendFuncItems is not cleared first.
        /// </summary>
        public void Init()
        {
            for (int i = 0; i < 3; i++)
            {
                PortWind_CT01BControlc SendFuncItem = new PortWind_CT01BControlc();
                SendFuncItem.ctm = this;
                this.SendFuncItems.Add(SendFuncItem);
            }
        }

        /// <summary>
        /// Last device-type reply, kept so CreateSpanel can rebuild the panel when called with no
        /// argument.
        /// </summary>
        public List<byte> Lastreadmsg2 = new List<byte> { };//读取设备类型
        /// <summary>
        /// Last filter reply, kept for the same reuse by CreateFilter.
        /// </summary>
        public List<byte> Lastreadmsg3 = new List<byte> { };//读取过滤列表

        /// <summary>
        /// 读设备信息
        /// </summary>
        public void InitReadDevice()
        {
            // Each step sends a five-byte read request (AA 05 01, command, 00), waits 20 ms and
            // takes curDevice's last reply, so each answer must be available within that wait.
            try
            {
                byte[] tmp2 = new byte[] { 0xAA, 0x05, 0x01, 0x00, 0x00 };
                this.curDevice.caeact01bTx(tmp2, true);
                Thread.Sleep(20);
                List<byte> lc20 = this.curDevice.caeact01brxlastValues();
                // Reply bytes 4 to 14 are eleven ASCII characters of hardware version; a reply
                // shorter than 21 bytes throws here, and the exception is recorded and rethrown.
                this.LabelHardwareVersion = StrOASC.ASCToStr(new byte[] {
                    lc20[4] ,lc20[5],lc20[6],lc20[7],lc20[8],lc20[9],
                    lc20[10],lc20[11],lc20[12],lc20[13],lc20[14] });
                // Bytes 15 to 17 print in decimal and bytes 18 to 20 as joined two-digit hex, so
                // 1, 2, 3, 0x20, 0x05, 0x01 give 1.2.3.200501.
                this.LabelSoftwareVersion = string.Format("{0}.{1}.{2}.{3}",
                    lc20[15].ToString(),
                    lc20[16].ToString(),
                    lc20[17].ToString(),
                    string.Join("",Array.ConvertAll(new byte[] { lc20[18], lc20[19], lc20[20] },x=>x.ToString("X").PadLeft(2,'0'))));


                byte[] tmp = new byte[] { 0xAA, 0x05, 0x01, 0x01, 0x00 };
                this.curDevice.caeact01bTx(tmp, true);
                Thread.Sleep(20);
                List<byte> lc2 = this.curDevice.caeact01brxlastValues();
                // Byte 4 is the type code; with no match, FirstOrDefault yields a null key and the
                // label reads back with empty brackets.
                this.LabelCurrentDeviceType = this.DeviceTypevaluebyte.FirstOrDefault(x => x.Value == lc2[4]).Key;
                // Matching uses the decorated label text, so the bracketed name is found with
                // Contains; if no name matches, DeviceTypevalue becomes null and CreateSpanel and
                // CreateFilter return early.
                this.DeviceTypevalue = this.DeviceTypeitem.FirstOrDefault(x => this.LabelCurrentDeviceType.Contains(x));

                // DeviceTypevalue has to be set before these two calls because both choose their
                // content from it.
                this.CreateSpanel(lc2);
                this.LoadDeviceTypeImagesc();

                byte[] tmp2s = new byte[] { 0xAA, 0x05, 0x01, 0x02, 0x00 };
                this.curDevice.caeact01bTx(tmp2s, true);
                Thread.Sleep(20);
                List<byte> lc3 = this.curDevice.caeact01brxlastValues();
                // Byte 4 is the filter enable flag; CreateFilter reads the count and entries that
                // follow.
                this.IsFilterState = lc3[4] == 0x01;
                this.CreateFilter(lc3);

                byte[] tmp3 = new byte[] { 0xAA, 0x05, 0x01, 0x03, 0x00 };
                this.curDevice.caeact01bTx(tmp3, true);
                Thread.Sleep(20);
                List<byte> lc4 = this.curDevice.caeact01brxlastValues();
                // Byte 4 is the report enable flag, the same value OpenStateRxValues writes.
                this.IsOpenRxValues = lc4[4] == 0x01;
            }
            catch (Exception ex)
            {
                ExceptionRecord.RecordException(ex);
                throw ex;
            }
        }
        /// <summary>
        /// Polls every 100 ms. Whenever the count of the received list differs from the last
        /// snapshot, the whole list is formatted as space-separated two-digit hex (0xAA, 0x05
        /// becomes "AA 05") and added to ListLog; a change that keeps the same count is not logged.
        /// </summary>
        public void ThreadsFunc()
        {
            this.th = new Thread(delegate ()
            {
                List<byte> tmp = new List<byte> { };

                while (true)
                {
                    // The loop ends as soon as the device is closed and does not restart by
                    // itself.
                    if (!this.curDevice.OpenFlag)
                    {
                        return;
                    }
                    Thread.Sleep(100);
                    if (this.curDevice.OpenFlag)
                    {
                        List<byte> rx = this.curDevice.caeact01brxValues();
                        if (rx.Count() != tmp.Count())
                        {
                            tmp = new List<byte>(rx);
                            if (rx.Count() != 0)
                            {
                                string[] rxstr = Array.ConvertAll(rx.ToArray(), x => x.ToString("X").PadLeft(2, '0'));
                                this.ListLog.Add(String.Join(" ", rxstr));
                                // Log is rebuilt from every entry on each change, so it grows with
                                // ListLog until ClearRxValueFunc empties both.
                                this.Log = String.Join(" ", ListLog);
                            }
                        }

                    }
                }
            });
            th.Start();
        }

        /// <summary>
        /// Any exception from Abort is ignored, and th keeps its reference afterwards.
        /// </summary>
        public void ThreadAbout()
        {
            if (this.th != null)
            {
                try
                {
                    this.th.Abort();
                }
                catch
                { }
            }
        }


        private Thread th2 = null;
        public void ThreadsFunc2()
        {
            this.th2 = new Thread(delegate ()
            {
                int sendInt = 500;
                // TryParse sets sendInt to 0 on failure, hence the reset to 500 ms. The interval
                // is read once, so later edits to SendTimeValue need a new thread; "0" gives a
                // busy loop, and a negative value other than -1 makes Thread.Sleep throw in this
                // thread.
                if (!int.TryParse(this.SendTimeValue, out sendInt))
                {
                    sendInt = 500;
                }
                while (true)
                {
                    Thread.Sleep(sendInt);
                    if (this.curDevice.OpenFlag)
                    {
                        // SendFunc shows a message box from this thread for each failed send, so a
                        // bad TxValue repeats its message once per interval.
                        this.SendFunc();
                    }
                }
            });
            // A background thread, so the timed send ends with the program.
            th2.IsBackground = true;
            th2.Start();
        }

        public void ThreadAbout2()
        {
            if (this.th2 != null)
            {
                try
                {
                    this.th2.Abort();
                }
                catch
                { }
            }
        }
        /// <summary>
        /// 加载设备类型的图片
        /// </summary>
        public void LoadDeviceTypeImagesc()
        {
            try
            {
                var a = this.DeviceTypevalue;
                // An unknown non-null type falls back to the first entry's images; a null
                // DeviceTypevalue makes ContainsKey throw, which is recorded and leaves both
                // images unchanged.
                if (!this.DeviceTypevaluebyte.ContainsKey(a))
                {
                    a = DeviceTypeitem[0];
                }
                var b = this.DeviceTypevalueimage[a];
                this.CreateImagef(b[0],true);
                this.CreateImagef(b[1],false);
            }
            catch (Exception ex)
            {
                ExceptionRecord.RecordException(ex);
            }
        }
        public void CreateImagef(string fff,bool ims)
        {
            try
            {
                // The file is looked for and opened under the application base directory. A
                // missing file leaves the previous image in place.
                if (System.IO.File.Exists(AppDomain.CurrentDomain.BaseDirectory + fff))
                {
                    BitmapImage image_bm = new BitmapImage();
                    using (System.IO.FileStream fs = System.IO.File.OpenRead(AppDomain.CurrentDomain.BaseDirectory + fff))
                    {
                        image_bm.BeginInit();
                        // OnLoad decodes the whole image during EndInit, so the bitmap stays
                        // usable after the using block closes the stream.
                        image_bm.CacheOption = BitmapCacheOption.OnLoad;
                        image_bm.StreamSource = fs;
                        image_bm.EndInit();
                        if (ims)
                        {
                            this.Images = image_bm;
                        }
                        else
                        {
                            this.Imagec = image_bm;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionRecord.RecordException(ex);
            }
        }
        /// <summary>
        /// 设置设备信息
        /// </summary>
        public void CreateSpanel(List<byte> lc2 = null)
        {
            // Called with null, it rebuilds from Lastreadmsg2, so the panel can follow a changed
            // DeviceTypevalue without another read; a non-null reply replaces that cache.
            if (this.DeviceTypevalue == null || this.DeviceTypevalue == "")
            {
                return;
            }
            if (lc2 == null)
            {
                lc2 = Lastreadmsg2;
            }
            else
            {
                Lastreadmsg2 = lc2;
            }
            if (lc2.Count() == 0)
            {
                return;
            }
            try
            {
                // The panel is cleared first and the controls are added only at the end, so any
                // exception, such as a reply shorter than 11 bytes, leaves it empty; the catch
                // below hides the error.
                this.Spanel.Children.Clear();
                switch (this.DeviceTypevalue)
                {
                    case "转CAN":
                        {
                            // Bytes 5 to 7 and 8 to 10 are the two rates, big-endian, in the
                            // layout SetDeviceTypeFunc writes; 07 A1 20 reads as 500000.
                            int can1band = this.ByteToInt(new byte[] { lc2[5], lc2[6], lc2[7] });
                            int can2band = this.ByteToInt(new byte[] { lc2[8], lc2[9], lc2[10] });

                            PortWind_CT01BControlc pZcan = new PortWind_CT01BControlc();
                            pZcan.texttitle.Visibility = Visibility.Visible;
                            pZcan.textbutton.Visibility = Visibility.Collapsed;
                            pZcan.textcont.Visibility = Visibility.Collapsed;
                            pZcan.textcont2.Visibility = Visibility.Visible;
                            // The bindings name no source, so they resolve against each control's
                            // DataContext; each control gets its own item list and selection
                            // property.
                            pZcan.textcont2.SetBinding(ComboBox.ItemsSourceProperty, new System.Windows.Data.Binding("ZCanDefinedItem"));
                            pZcan.textcont2.SetBinding(ComboBox.SelectedItemProperty, new System.Windows.Data.Binding("ZCanDefinedvalue"));


                            pZcan.texttitle.Content = "CAN1波特率：";
                            {
                                // A rate missing from ZCanDefinedDic yields a default pair with a
                                // null key and leaves the current selection unchanged; a rate of 0
                                // selects UNDEFINED.
                                var band = this.ZCanDefinedDic.FirstOrDefault(x => x.Value == can1band);
                                if (band.Key != null)
                                {
                                    this.ZCanDefinedvalue = band.Key;
                                }
                            }
                            pZcan.ctm = this;

                            PortWind_CT01BControlc pZcan2 = new PortWind_CT01BControlc();
                            pZcan2.texttitle.Visibility = Visibility.Visible;
                            pZcan2.textbutton.Visibility = Visibility.Collapsed;
                            pZcan2.textcont.Visibility = Visibility.Collapsed;
                            pZcan2.textcont2.Visibility = Visibility.Visible;
                            pZcan2.textcont2.SetBinding(ComboBox.ItemsSourceProperty, new System.Windows.Data.Binding("ZCanDefinedItem2"));
                            pZcan2.textcont2.SetBinding(ComboBox.SelectedItemProperty, new System.Windows.Data.Binding("ZCanDefinedvalue2"));

                            pZcan2.texttitle.Content = "CAN2波特率：";
                            {
                                var band = this.ZCanDefinedDic.FirstOrDefault(x => x.Value == can2band);
                                if (band.Key != null)
                                {
                                    this.ZCanDefinedvalue2 = band.Key;
                                }
                            }
                            pZcan2.ctm = this;

                            // The order matters: SetDeviceTypeFunc reads CAN1 from Children[0] and
                            // CAN2 from Children[1].
                            this.Spanel.Children.Add(pZcan);
                            this.Spanel.Children.Add(pZcan2);

                        }
                        break;
                    case "转RS485":
                        break;
                    case "转以太网":
                        break;
                    default:
                        break;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// int 转 byte
        /// </summary>
        /// <param name="ivalue"></param>
        /// <returns></returns>
        public byte[] IntToByte(int ivalue,int index = 4)
        {
            // Writes the low index bytes of ivalue, most significant first, and drops higher
            // bytes: 125000 with index 3 gives 01 E8 48, and a negative value is split by its
            // two's-complement bits.
            byte[] tmp = new byte[index];
            for (int i = 0; i < index; i++)
            {
                tmp[i] = (byte)((ivalue >> (((index - i - 1) * 8)) & 0xFF));
            }
            return tmp;
        }

        /// <summary>
        /// byte 转 int
        /// </summary>
        /// <param name="ivalue"></param>
        /// <returns></returns>
        public int ByteToInt(byte[] ivalue)
        {
            // Reverse of IntToByte, reading the most significant byte first, so 01 E8 48 gives
            // 125000; with four bytes, a top byte of 0x80 or more makes the result negative.
            int tmp = 0;
            for (int i = 0; i < ivalue.Length; i++)
            {
                tmp |= ivalue[i] << (8 * (ivalue.Length - i - 1));
            }
            return tmp;
        }
        /// <summary>
        /// 设置设备过滤列表
        /// </summary>
        /// <param name="lc3"></param>
        public void CreateFilter(List<byte> lc3)
        {
            // The list is cleared before any check, so every early return leaves it empty; a null
            // lc3 takes Lastreadmsg3, and a zero flag at byte 4 means no entries are read.
            this.FilterItems.Clear();
            if (this.DeviceTypevalue == null || this.DeviceTypevalue == "")
            {
                return;
            }
            if (lc3 == null)
            {
                lc3 = Lastreadmsg3;
            }
            else
            {
                Lastreadmsg3 = lc3;
            }
            if (lc3[4] == 0) {
                return;
            }
            // Byte 5 is the entry count; entry i starts at 6 + 8 * i with two four-byte big-endian
            // IDs, so the reply needs 6 + 8 * count bytes or the indexer throws.
            int a = lc3[5];
            for (int i = 0; i < a; i++)
            {
                FilterMsgClass tmp = new FilterMsgClass();
                int id1 = ByteToInt(new byte[] { lc3[6 + i * 8], lc3[6 + i * 8 + 1], lc3[6 + i * 8 + 2], lc3[6 + i * 8 + 3] });
                int id2 = ByteToInt(new byte[] { lc3[6 + i * 8 + 4], lc3[6 + i * 8 + 5], lc3[6 + i * 8 + 6], lc3[6 + i * 8 + 7] });

                // Flag bit 0x04 marks a 29-bit ID: shifting down 3 and masking off the sign bits
                // that >> copies in turns 0xC7F891A4 back into 0x18FF1234; otherwise the 11-bit ID
                // sits at bit 21, so 0x24600000 gives 0x123.
                if ((id1 & 0x04) == 0x04)
                {
                    id1 = (id1 >> 3) & 0x1FFFFFFF;
                }
                else
                {
                    id1 = (id1 >> 21) & 0x7FF;
                }
                if ((id2 & 0x04) == 0x04)
                {
                    id2 = (id2 >> 3) & 0x1FFFFFFF;
                }
                else
                {
                    id2 = (id2 >> 21) & 0x7FF;
                }
                // Indexc counts from 1; IDs are stored as 0x-prefixed uppercase hex, a form
                // SetFilterFunc parses again.
                tmp.Indexc = i + 1;
                tmp.IDValue1 = "0x" + id1.ToString("X").ToUpper();
                tmp.IDValue2 = "0x" + id2.ToString("X").ToUpper();
                this.FilterItems.Add(tmp);
            }
        }
    }
}
