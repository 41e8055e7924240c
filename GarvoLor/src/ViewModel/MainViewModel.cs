using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using FendarenCommon;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using ObneVan;
using ObneVan.EnumDefine;
using ObneVan.StructDefine;
using FireConfigMode = WelreTia.FireConfigMode;
using LdfFileHandle = WelreTia.LdfFileHandle;
using LdfMessage = WelreTia.LdfMessage;
using WpfClassLibrary.DataModel;

namespace GarvoLor.ViewModel
{
    /// <summary>
    /// The main window's model: the devices, the current one and its latest frames, and the
    /// DBC/LDF files the message pages show.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        private readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;
        private IEnumerable<AisleModel> _aisleList;

        public MainViewModel()
        {
            RefreshDeviceCommand = new RelayCommand(() =>
            {
                NeoDeviceManager.instance.RefreshDevice();
                CurDevice = NeoDeviceManager.instance.CurDevice;
            });
        }

        public ObservableCollection<FendarenNeoDevice> Devices
        {
            get { return NeoDeviceManager.instance.NeoDeviceCol; }
        }

        /// <summary>
        /// The device the program works with; its frames feed IdMsgItems.
        /// </summary>
        public FendarenNeoDevice CurDevice
        {
            get { return NeoDeviceManager.instance.CurDevice; }
            set
            {
                if (NeoDeviceManager.instance.CurDevice != null)
                    NeoDeviceManager.instance.CurDevice.RxEventHandler -= OnReceived;
                NeoDeviceManager.instance.CurDevice = value;
                if (value != null)
                    value.RxEventHandler += OnReceived;
                RaisePropertyChanged("CurDevice");
                AisleList = value?.AisleList;
            }
        }

        /// <summary>
        /// Searches the devices again; the first found becomes current.
        /// </summary>
        public ICommand RefreshDeviceCommand { get; private set; }

        /// <summary>
        /// The channels of the current device.
        /// </summary>
        public IEnumerable<AisleModel> AisleList
        {
            get { return _aisleList; }
            set { _aisleList = value; RaisePropertyChanged("AisleList"); }
        }

        /// <summary>
        /// The latest received frame of each id, for the signal monitor.
        /// </summary>
        public ObservableCollection<MessageDetail> IdMsgItems { get; } = new ObservableCollection<MessageDetail>();

        private void OnReceived(MessageDetail msg)
        {
            _dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                MessageDetail old = IdMsgItems.FirstOrDefault(x => x.ID == msg.ID && x.Network == msg.Network);
                if (!ReferenceEquals(old, null))
                    IdMsgItems[IdMsgItems.IndexOf(old)] = msg;
                else
                    IdMsgItems.Add(msg);
            }));
        }

        /// <summary>
        /// Loads a DBC in its XML form; its messages are added to those that decode the received
        /// CAN frames.
        /// </summary>
        public OldDbcFileHandle LoadDbc(string path)
        {
            OldDbcFileHandle dbc;
            XmlSerializerHelper.Load(out dbc, path);
            foreach (OldDbcMessage msg in dbc.TxMessageItems.Concat(dbc.RxMessageItems))
            {
                NeoDeviceManager.instance.MessagesDbcList.Add(msg);
            }
            return dbc;
        }

        /// <summary>
        /// Loads the LDF of LIN page index (1..4) with the nodes and padding of the project;
        /// its messages decode the received LIN frames and its schedule names are that page's.
        /// </summary>
        public LdfFileHandle LoadLdf(string path, int index)
        {
            LdfFileHandle.NodeNameItems = FireConfigMode.instance.SpySetting.NodeNameItems ?? new HashSet<string>();
            LdfFileHandle.PaddingValue = FireConfigMode.instance.SpySetting.PaddingValue;
            LdfFileHandle ldf = new LdfFileHandle();
            ldf.LoadLdfFile(path);
            foreach (LdfMessage msg in ldf.TxMessageItems.Concat(ldf.RxMessageItems))
            {
                NeoDeviceManager.instance.MessagesLdfList.Add(msg);
            }
            List<string> names = new[] { NeoDeviceManager.instance.List_LDF1_ScheduleName, NeoDeviceManager.instance.List_LDF2_ScheduleName,
                NeoDeviceManager.instance.List_LDF3_ScheduleName, NeoDeviceManager.instance.List_LDF4_ScheduleName }[index - 1];
            names.Clear();
            names.AddRange(ldf.ScheduleNameList);
            return ldf;
        }

        /// <summary>
        /// The schedule tables of a loaded LDF, as the LIN schedule runs them on net; the frames the
        /// product publishes (the LDF's Rx list) are scheduled as header only.
        /// </summary>
        public void LoadSchedules(LdfFileHandle ldf, eNetWorkID net)
        {
            foreach (WelreTia.LdfSchedule schedule in ldf.LdfScheduleGroup.Values)
            {
                var table = new ObservableCollection<RenbeMex.MessageInfo>();
                foreach (ScheMsg slot in schedule.ScheMsgItems)
                {
                    LdfMessage msg = ldf.TxMessageItems.Concat(ldf.RxMessageItems).FirstOrDefault(x => x.MessageName == slot.Message);
                    if (msg == null) continue;
                    byte[] padding = (msg.PaddingValue ?? "").Split(' ').Where(x => x != "").Select(x => Convert.ToByte(x, 16)).Concat(new byte[8]).ToArray();
                    table.Add(new RenbeMex.MessageInfo
                    {
                        ArbId = msg.MessageId, Dlc = (byte)msg.MessageSize, DelayTime = (int)slot.DelayMs, Net = net, IsLinFrame = true, IsnotSend = ldf.RxMessageItems.Contains(msg),
                        B0 = padding[0], B1 = padding[1], B2 = padding[2], B3 = padding[3], B4 = padding[4], B5 = padding[5], B6 = padding[6], B7 = padding[7],
                    });
                }
                NeoDeviceManager.instance.Dic_Schedules[schedule.ScheduleName] = table;
            }
        }
    }
}
