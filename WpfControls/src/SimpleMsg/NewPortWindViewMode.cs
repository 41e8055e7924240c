/*
 * Backs the connection window that lists detected interface hardware and turns per-channel choices
 * into named channel definitions. Connecting refreshes FireConfigMode's device list and rebuilds
 * Dedefault, whose index 0 is a fixed "System Settings" node and whose later entries are one node
 * per recognised device, named "<type>:<DeviceString>". Saving recovers each open device's type
 * from that name, copies its channel nodes into the device's DeviceChannel table, checks the
 * chosen channel names and registers them in DeFCuDevi. The LIN, CAN and IIC option lists are
 * rebuilt from the tree on each read. A background thread polls serial ports and shares Dedefault
 * under a lock on the collection.
 */
using WelreTia;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WpfClassLibrary.DataModel;
using WpfControls.Themes;
using HardwareTypes = WelreTia.EnumDefine.HardwareTypes;
using eNetWorkID = WelreTia.EnumDefine.eNetWorkID;
using EnumDefine = WelreTia.EnumDefine;

namespace WpfControls.SimpleMsg
{
    /// <summary>
    /// From ViewModelBase this class uses only RaisePropertyChanged, and only for the two state
    /// flags. The channel option lists raise no change notification, so a binding sees a fresh list
    /// only when it reads the property again.
    /// </summary>
    public class NewPortWindViewMode : ViewModelBase
    {
        /// <summary>
        /// Shared instance created during type initialisation; its constructor starts the polling
        /// thread. The CreateOpenDeveice_ methods read the option lists through this field rather
        /// than through this, so any other instance built with the public constructor still fills
        /// its nodes from the shared tree and also starts a poller of its own.
        /// </summary>
        public static readonly NewPortWindViewMode instance = new NewPortWindViewMode();

        /// <summary>
        /// Backing field for IsalreadlyOpen. The constructor sets it directly, so no change
        /// notification is raised and IsEnableControlState keeps its default false at start.
        /// </summary>
        private bool _IsalreadlyOpen;
        /// <summary>
        /// Backing field for IsEnableControlState. It is written through the property by the
        /// IsalreadlyOpen setter, so after any assignment of IsalreadlyOpen the two hold the same
        /// value.
        /// </summary>
        private bool _IsEnableControlState;


        /// <summary>
        /// Owner window passed to the toast and to every message box shown from this class. Nothing
        /// here assigns it, so whoever opens the window sets it before a save is run.
        /// </summary>
        public Window Newportwindow { get; set; }

        /// <summary>
        /// The commands are created once in the constructor and never replaced, so the private
        /// setters serve only initialisation. Each one runs the matching *_Func method and has no
        /// can-execute check.
        /// </summary>
        public RelayCommand ConnentCommand { get; private set; }

        public RelayCommand DisconnentCommand { get; private set; }

        public RelayCommand ReadSettingsCommand { get; private set; }

        public RelayCommand WriteSettingsCommand { get; private set; }

        public RelayCommand LoadDefaultSettingsCommand { get; private set; }

        public RelayCommand SearchForDeviecesCommand { get; private set; }


        public bool IsalreadlyOpen
        {
            get { return _IsalreadlyOpen; }
            set
            {
                _IsalreadlyOpen = value;

                // The if/else gives IsEnableControlState the same value as the new IsalreadlyOpen:
                // closed disables the controls and open enables them. That notification is raised
                // before the one for IsalreadlyOpen itself.
                if (!_IsalreadlyOpen)//未打开
                {
                    IsEnableControlState = false;
                }
                else
                {
                    IsEnableControlState = true;
                }
                RaisePropertyChanged("IsalreadlyOpen");
            }
        }

        /// <summary>
        /// Bound flag for enabling the channel controls. It has no logic of its own and raises a
        /// change notification even when the value does not change.
        /// </summary>
        public bool IsEnableControlState
        {
            get { return _IsEnableControlState; }
            set
            {

                _IsEnableControlState = value;

                RaisePropertyChanged("IsEnableControlState");
            }
        }


        /// <summary>
        /// Polling thread started by the constructor. Nothing here stops or joins it, and its loop
        /// runs for the lifetime of the process.
        /// </summary>
        private Thread ThFendarenComState;


        /// <summary>
        /// 主页里LIN 通道定义选项
        /// </summary>
        public ObservableCollection<string> LinChannleDefintionItem
        {
            // Builds a new collection on every read by walking the open devices' channel nodes.
            // Numbers run across all devices in tree order, not per device: device A with LIN1
            // open and device B with LIN1 and LIN2 open gives LIN1, LIN2, LIN3. Closed channels
            // add nothing, and neither do devices whose _cd is null or whose OpenFlag is false, so
            // with nothing open the list is empty.
            get
            {
                var channleDefintionItem = new ObservableCollection<string>();

                // vv numbers the labels across all devices and groups of this family, which is why
                // it is declared outside the device loop.
                int vv = 1;
                // Starts at 1 to skip the "System Settings" root at index 0, which has no device.
                for (int i = 1; i < Dedefault.Count(); i++)
                {
                    CurdDevice _cd = Dedefault[i]._cd;
                    if (_cd != null && _cd.CurDevice.OpenFlag == true)
                    {
                        foreach (var Dou in Dedefault[i].Children)
                        {
                            foreach (var Dos in Dou.Children)
                            {
                                // Channels are walked under every group, and the group's name
                                // decides afterwards whether they count. For a device with both a
                                // CAN and a LIN group, only the open channels of the group whose
                                // name contains "LIN" advance vv.
                                if (Dos.IsOpen == true)//打开列入选项
                                {
                                    if (Dou.Name.Contains("LIN"))
                                        channleDefintionItem.Add(String.Format("LIN{0}", vv++));
                                }
                            }
                        }
                    }
                }

                return channleDefintionItem;
            }
        }



        /// <summary>
        /// 主页里CAN 通道定义选项
        /// </summary>
        public ObservableCollection<string> CanChannleDefintionItem
        {
            // Same walk as the LIN list, counting open channels under groups whose name contains
            // "CAN" and labelling them CAN1, CAN2, … in tree order across devices. Each read
            // returns a separate collection, so a list already handed to a node does not grow when
            // channels are opened later.
            get
            {
                var channleDefintionItem = new ObservableCollection<string>();

                int vv = 1;
                for (int i = 1; i < Dedefault.Count(); i++)
                {
                    CurdDevice _cd = Dedefault[i]._cd;
                    if (_cd != null && _cd.CurDevice.OpenFlag == true)
                    {
                        foreach (var Dou in Dedefault[i].Children)
                        {
                            foreach (var Dos in Dou.Children)
                            {
                                if (Dos.IsOpen == true)//打开列入选项
                                {
                                    if (Dou.Name.Contains("CAN"))
                                        channleDefintionItem.Add(String.Format("CAN{0}", vv++));
                                }
                            }
                        }
                    }
                }

                return channleDefintionItem;
            }
        }



        /// <summary>
        /// 主页里IIC 通道定义选项
        /// </summary>
        public ObservableCollection<string> IICChannleDefintionItem
        {
            // Same walk for groups whose name contains "IIC", giving IIC1, IIC2, … for the open
            // IIC channels of open devices. Its consumer is the virtual serial device's single IIC
            // channel.
            get
            {
                var channleDefintionItem = new ObservableCollection<string>();

                int vv = 1;
                for (int i = 1; i < Dedefault.Count(); i++)
                {
                    CurdDevice _cd = Dedefault[i]._cd;
                    if (_cd != null && _cd.CurDevice.OpenFlag == true)
                    {
                        foreach (var Dou in Dedefault[i].Children)
                        {
                            foreach (var Dos in Dou.Children)
                            {
                                if (Dos.IsOpen == true)//打开列入选项
                                {
                                    if (Dou.Name.Contains("IIC"))
                                        channleDefintionItem.Add(String.Format("IIC{0}", vv++));
                                }
                            }
                        }
                    }
                }

                return channleDefintionItem;
            }
        }





        /// <summary>
        /// 设备树结构数
        /// </summary>
        public ObservableCollection<DedevicChd> Dedefault = new ObservableCollection<DedevicChd>();

        /// <summary>
        /// 检测到的设备信息
        /// </summary>
        public ObservableCollection<CurdDevice> _CuDevi = new ObservableCollection<CurdDevice>();

        public NewPortWindViewMode()
        {
            _IsalreadlyOpen = false;

            //子项目按钮初始化

            ConnentCommand = new RelayCommand(Connent_Func);

            DisconnentCommand = new RelayCommand(Disconnent_Func);

            ReadSettingsCommand = new RelayCommand(ReadSettings_Func);

            WriteSettingsCommand = new RelayCommand(WriteSettings_Func);

            LoadDefaultSettingsCommand = new RelayCommand(LoadDefaultSettings_Func);

            SearchForDeviecesCommand = new RelayCommand(SearchForDevieces_Func);

            // Starts the port poller at construction, so it runs before any device is connected.
            // Until Connent_Func fills Dedefault, each pass only lists the ports and finds no
            // device node to check.
            ThFendarenComState = new Thread(ThFendarenComStateFunc);
            // Marked as a background thread so the endless loop does not keep the process alive
            // once the foreground threads end.
            ThFendarenComState.IsBackground = true;
            ThFendarenComState.Start();
        }



        /// <summary>
        /// Order matters here. FireConfigMode refreshes its device list first, that list becomes
        /// _CuDevi, the tree is rebuilt from it, and only then is IsalreadlyOpen set, which enables
        /// the controls. Any earlier tree, with its channel nodes and their chosen names, is
        /// discarded by the rebuild.
        /// </summary>
        public void Connent_Func()
        {
            FireConfigMode.instance._HandleRefreshDevice();

            // _CuDevi is reassigned to FireConfigMode's collection rather than filled, so
            // CreateDeviceTree iterates whatever FireConfigMode holds right after the refresh.
            _CuDevi = FireConfigMode.instance.CuDevi;


            CreateDeviceTree();

            IsalreadlyOpen = true;
        }



        /// <summary>
        /// Disables the controls before asking FireConfigMode to close the current device, then
        /// empties the channel-name map and the tree. The tree is cleared under its lock so the
        /// poller never copies it half-cleared. Afterwards the option lists read as empty and
        /// SaveConfig has no device to process.
        /// </summary>
        public void Disconnent_Func()
        {
            IsalreadlyOpen =false;
            FireConfigMode.instance.TryCurDeviceOpenToClose();
            FireConfigMode.instance.DeFCuDevi.Clear();
            lock (Dedefault) Dedefault.Clear();
        }


        public void ReadSettings_Func()
        {

        }

        public void WriteSettings_Func()
        {

        }


        public void LoadDefaultSettings_Func()
        {

        }


        /// <summary>
        /// Run by SearchForDeviecesCommand, but it saves: SaveConfig rebuilds DeFCuDevi from the
        /// tree, then InitEnumCd is called on WindowMessageLookViewModel, then a toast shows a
        /// success text over Newportwindow. SaveConfig catches its own exceptions and shows them in
        /// a message box, so this method continues to InitEnumCd and the toast even after a
        /// rejected save.
        /// </summary>
        public void SearchForDevieces_Func()
        {
            SaveConfig();

            WindowMessageLookViewModel.Wmlvm.InitEnumCd();


            ToastBox.Instance.Show1("写入配置成功", Newportwindow, Brushes.White, 1000, 22, 1.2);
        }


        /// <summary>
        /// Tells whether the tree already has a node for this device by comparing names. The type
        /// goes through the enum cast, so a defined member prints its name and an undefined value
        /// prints its number, just as in the CreateDevice_ methods. The root never matches because
        /// its name has no colon.
        /// </summary>
        public bool DeContains(CurdDevice _cd)
        {
            // Matches on the same "<type>:<DeviceString>" text that the CreateDevice_ methods use
            // for node names.
            return Dedefault.Where(x=>x.Name == string.Format("{0}:{1}", (HardwareTypes)_cd.CurDevice.DeviceInfo.DeviceType, _cd.CurDevice.DeviceString)).ToList().Count()>0;
        }

        /// <summary>
        /// 创建设备树
        /// </summary>
        public void CreateDeviceTree()
        {
            // The whole rebuild runs under the lock, so the poller never copies a tree that holds
            // only the root. Index 0 is always the "System Settings" node, which is why every loop
            // over Dedefault starts at 1.
            lock (Dedefault)
            {
                Dedefault.Clear();

                DedevicChd Edefault = new DedevicChd() { Name = "System Settings" };

                Dedefault.Add(Edefault);



                // Only device-level nodes are added here, with no channel groups; those come from
                // the CreateOpenDeveice_ methods, whose layout SetDevice_ relies on. A device
                // whose type matches no case gets no node, so it is never saved or polled.
                foreach (var constCurDeviceInfo in _CuDevi)
                {

                    switch ((HardwareTypes)constCurDeviceInfo.CurDevice.DeviceInfo.DeviceType)
                    {
                        case HardwareTypes.VCOMBOX_ONE_CH:
                            Dedefault.Add(CreateDevice_VC01(constCurDeviceInfo));
                            break;

                        case HardwareTypes.VCOMBOX_TWO_CH:
                            Dedefault.Add(CreateDevice_VC02A(constCurDeviceInfo));
                            break;

                        case HardwareTypes.FIRE:
                            Dedefault.Add(CreateDevice_Fire(constCurDeviceInfo));
                            break;

                        // Both ValueCAN generations share one node builder. They differ only in
                        // the channel groups built by CreateOpenDeveice_ValueCan3 and
                        // CreateOpenDeveice_ValueCan4.
                        case HardwareTypes.VALUECAN3:
                        case HardwareTypes.VALUECAN4:
                            Dedefault.Add(CreateDevice_ValueCan(constCurDeviceInfo));
                            break;

                        case HardwareTypes.VIRTUALSERIAL_TWO_CH:
                            Dedefault.Add(CreateDevice_VS01(constCurDeviceInfo));
                            break;

                        // CT01A devices get a node through CreateDevice_CT01B. SaveConfig's CT01A
                        // case does nothing, so such a node carries no channel settings.
                        case HardwareTypes.CT01A:
                            Dedefault.Add(CreateDevice_CT01B(constCurDeviceInfo));
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the device-level node for a one-channel box. The
        /// "&lt;type&gt;:&lt;DeviceString&gt;" name is the key that SaveConfig parses and
        /// DeContains matches, so a change to the format has to be made in every CreateDevice_
        /// method and in both of those readers.
        /// </summary>
        public DedevicChd CreateDevice_VC01(CurdDevice _cd)
        {
            DedevicChd _tvc01 = new DedevicChd()
            {
                _cd = _cd,
                Name = string.Format("{0}:{1}", (HardwareTypes)_cd.CurDevice.DeviceInfo.DeviceType, _cd.CurDevice.DeviceString),
                NodeType = TreeNodeType.Device,
            };

            return _tvc01;
        }

        /// <summary>
        /// Fills a VC01 device node with a CAN group at Children[0] holding CAN1 and CAN2, and a
        /// LIN group at Children[1] holding LIN1 and LIN2, each channel seeded from
        /// RelayOpenDeviceChannel. SetDevice_VC01 reads the same positions, so the order of the
        /// AddChild calls is a contract between the two methods. dc2 must already have _cd set.
        /// </summary>
        public void CreateOpenDeveice_VC01(DedevicChd dc2)
        {

            //CAN1
            dc2.AddChild(new DedevicChd() { Name = "CAN" });
            // Children[0] is the CAN group just added. The channel nodes go under it, so the group
            // itself carries no device or channel settings.
            dc2.Children[0].AddChild(
                new DedevicChd()
                {
                    _cd = dc2._cd,
                    Name = "CAN1",
                    NodeType = TreeNodeType.CAN,
                    CurCanNetWorkID = EnumDefine.eNetWorkID.CAN1,
                    IsOpen = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.CAN1].state,
                    CurCanBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.CAN1].cantypes,
                    IsOpenCanRes = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.CAN1].resState
                }
                );
            // Each read of instance.CanChannleDefintionItem builds a fresh list, so this channel
            // gets a snapshot taken after it was added. If dc2 sits in the tree with an open
            // device and CAN1 is open, that snapshot already counts CAN1.
            dc2.Children[0].Children[0].CanChannleDefintionItem = instance.CanChannleDefintionItem;
            if (dc2.Children[0].Children[0].IsOpen == true)
            {
                // Defaults the chosen name to the last entry of a freshly computed list. If dc2 is
                // the last open device in the tree, that entry is this channel's own label: with
                // no other CAN open, CAN1 gets "CAN1" and CAN2 then gets "CAN2". Last() throws on
                // an empty sequence, so this needs dc2 in Dedefault with OpenFlag true.
                dc2.Children[0].Children[0].CanChannleDefintionValue = instance.CanChannleDefintionItem.Last();
            }






            //CAN2
            dc2.Children[0].AddChild(
                new DedevicChd()
                {
                    _cd = dc2._cd,
                    Name = "CAN2",
                    NodeType = TreeNodeType.CAN,
                    CurCanNetWorkID = EnumDefine.eNetWorkID.CAN2,
                    IsOpen = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.CAN2].state,
                    CurCanBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.CAN2].cantypes,
                    IsOpenCanRes = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.CAN2].resState
                }
                );
            dc2.Children[0].Children[1].CanChannleDefintionItem = instance.CanChannleDefintionItem;
            if (dc2.Children[0].Children[1].IsOpen == true)
            {
                dc2.Children[0].Children[1].CanChannleDefintionValue = instance.CanChannleDefintionItem.Last();
            }





            //LIN1
            dc2.AddChild(new DedevicChd() { Name = "LIN" });
            // LIN channel nodes are built without _cd. SetDevice_ passes the device's _cd to
            // CreateCurChannle separately, so the saved definition still points at the device.
            dc2.Children[1].AddChild(
              new DedevicChd()
              {
                  Name = "LIN1",
                  NodeType = TreeNodeType.CAN,
                  CurLinNetWorkID = EnumDefine.eNetWorkID.LIN1,
                  IsOpen = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.LIN1].state,
                  CurLinBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.LIN1].lintypes,
              }
              );
            dc2.Children[1].Children[0].LinChannleDefintionItem = instance.LinChannleDefintionItem;
            if (dc2.Children[1].Children[0].IsOpen == true)
            {
                // Same defaulting as for the CAN channels, but drawn from the LIN numbering, which
                // runs separately from the CAN numbering. A device with CAN1 and LIN1 open gets
                // "CAN1" and "LIN1".
                dc2.Children[1].Children[0].LinChannleDefintionValue = instance.LinChannleDefintionItem.Last();
            }



            //LIN2
            dc2.Children[1].AddChild(
            new DedevicChd()
            {
                Name = "LIN2",
                NodeType = TreeNodeType.CAN,
                CurLinNetWorkID = EnumDefine.eNetWorkID.LIN2,
                IsOpen = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.LIN2].state,
                CurLinBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.LIN2].lintypes,
            }
            );
            dc2.Children[1].Children[1].LinChannleDefintionItem = instance.LinChannleDefintionItem;
            if (dc2.Children[1].Children[1].IsOpen == true)
            {
                dc2.Children[1].Children[1].LinChannleDefintionValue = instance.LinChannleDefintionItem.Last();
            }

        }

        /// <summary>
        /// Copies the VC01 node's four channels into DeviceChannel[DeviceType], then validates and
        /// registers the names of the open ones. Positions are fixed as laid down by
        /// CreateOpenDeveice_VC01: Children[0].Children[0..1] are CAN1 and CAN2, and
        /// Children[1].Children[0..1] are LIN1 and LIN2. A node without those children fails with
        /// an index exception, which SaveConfig reports.
        /// </summary>
        public void SetDevice_VC01(CurdDevice _cd, DedevicChd dc)
        {
            try
            {
                // Settings are written before the names are checked. A rejected save therefore
                // still leaves this device's DeviceChannel table updated, while DeFCuDevi gets
                // none of its channels.
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.CAN1].state = dc.Children[0].Children[0].IsOpen;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.CAN1].cantypes = dc.Children[0].Children[0].CurCanBaudRate;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.CAN1].resState = dc.Children[0].Children[0].IsOpenCanRes;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.CAN1].isreadonly = dc.Children[0].Children[0].IsReadOnly;


                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.CAN2].state = dc.Children[0].Children[1].IsOpen;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.CAN2].cantypes = dc.Children[0].Children[1].CurCanBaudRate;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.CAN2].resState = dc.Children[0].Children[1].IsOpenCanRes;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.CAN2].isreadonly = dc.Children[0].Children[1].IsReadOnly;

                // LIN channels carry only the open state and the baud rate; no termination or
                // read-only value is written for them.
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.LIN1].state = dc.Children[1].Children[0].IsOpen;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.LIN1].lintypes = dc.Children[1].Children[0].CurLinBaudRate;

                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.LIN2].state = dc.Children[1].Children[1].IsOpen;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.LIN2].lintypes = dc.Children[1].Children[1].CurLinBaudRate;



                // Collects the chosen names of open channels only. A closed channel's name is
                // ignored even if set, so it cannot clash with anything.
                List<String> tmplist = new List<string>();
                if (dc.Children[0].Children[0].IsOpen)
                {
                    tmplist.Add(dc.Children[0].Children[0].CanChannleDefintionValue);
                }

                if (dc.Children[0].Children[1].IsOpen)
                {
                    tmplist.Add(dc.Children[0].Children[1].CanChannleDefintionValue);
                }

                if (dc.Children[1].Children[0].IsOpen)
                {
                    tmplist.Add(dc.Children[1].Children[0].LinChannleDefintionValue);
                }

                if (dc.Children[1].Children[1].IsOpen)
                {
                    tmplist.Add(dc.Children[1].Children[1].LinChannleDefintionValue);
                }


                // A null or empty name on any open channel rejects the whole device. The
                // exception's message asks the user to set the channel names.
                var valueEmpty = Array.Exists(tmplist.ToArray(), string.IsNullOrEmpty);

                if (valueEmpty)
                {
                    throw new Exception("请设置，已打开设备通道中的【通道名称定义】");
                }

                // Rejects a name that is repeated within this device (hasRepeat) or already
                // registered in DeFCuDevi. SaveConfig clears that map first, so the second test
                // only catches clashes with devices saved earlier in the same pass: if two devices
                // each give an open channel the name "CAN1", the second device fails.
                if (hasRepeat(tmplist.ToArray()) || tmplist.Where(x => FireConfigMode.instance.DeFCuDevi.ContainsKey(x) == true).Count()>0)
                {
                    throw new Exception("已打开设备通道中的【通道名称定义】存在重复项，请修改");
                }


                // Registration happens only after both checks pass, so a device contributes all of
                // its open channels or none. Each key is the chosen name, and each value is a
                // definition built from the channel node and this device.
                if (dc.Children[0].Children[0].IsOpen)
                {
                    FireConfigMode.instance.DeFCuDevi.Add(dc.Children[0].Children[0].CanChannleDefintionValue, CreateCurChannle(_cd, dc.Children[0].Children[0]));
                }

                if (dc.Children[0].Children[1].IsOpen)
                {
                    FireConfigMode.instance.DeFCuDevi.Add(dc.Children[0].Children[1].CanChannleDefintionValue, CreateCurChannle(_cd, dc.Children[0].Children[1]));
                }


                if (dc.Children[1].Children[0].IsOpen)
                {
                    FireConfigMode.instance.DeFCuDevi.Add(dc.Children[1].Children[0].LinChannleDefintionValue, CreateCurChannle(_cd, dc.Children[1].Children[0]));
                }

                if (dc.Children[1].Children[1].IsOpen)
                {
                    FireConfigMode.instance.DeFCuDevi.Add(dc.Children[1].Children[1].LinChannleDefintionValue, CreateCurChannle(_cd, dc.Children[1].Children[1]));
                }
            }
            catch (Exception EX)
            {
                // Rethrows to SaveConfig, which stops at this device and shows the message.
                // Devices handled before it keep their entries in DeFCuDevi.
                throw EX;
            }

        }


        /// <summary>
        /// Same node shape as the other CreateDevice_ methods; the two-channel box differs only in
        /// the channel groups added afterwards.
        /// </summary>
        public DedevicChd CreateDevice_VC02A(CurdDevice _cd)
        {
            DedevicChd _tvc02a = new DedevicChd()
            {
                _cd = _cd,
                Name = string.Format("{0}:{1}", (HardwareTypes)_cd.CurDevice.DeviceInfo.DeviceType, _cd.CurDevice.DeviceString),
                NodeType = TreeNodeType.Device,
            };
            return _tvc02a;
        }

        /// <summary>
        /// Lays out five CAN channels at Children[0].Children[0..4] and four LIN channels at
        /// Children[1].Children[0..3], the order SetDevice_VC02A reads. CAN1 to CAN4 also take a
        /// CAN FD baud rate from canfdtypes. CAN5 takes none, and its Set counterpart writes none
        /// back.
        /// </summary>
        public void CreateOpenDeveice_VC02A(DedevicChd dc2)
        {

            //CAN1
            dc2.AddChild(new DedevicChd() { Name = "CAN" });
            dc2.Children[0].AddChild(
                new DedevicChd()
                {
                    _cd = dc2._cd,
                    Name = "CAN1",
                    NodeType = TreeNodeType.CAN,
                    CurCanNetWorkID = EnumDefine.eNetWorkID.CAN1,
                    IsOpen = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.CAN1].state,
                    CurCanBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.CAN1].cantypes,
                    CurCanFDBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.CAN1].canfdtypes,
                    IsOpenCanRes = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.CAN1].resState

                }
                );
            dc2.Children[0].Children[0].CanChannleDefintionItem = instance.CanChannleDefintionItem;
            if (dc2.Children[0].Children[0].IsOpen == true)
            {
                dc2.Children[0].Children[0].CanChannleDefintionValue = instance.CanChannleDefintionItem.Last();
            }



            //CAN2
            dc2.Children[0].AddChild(
                new DedevicChd()
                {
                    _cd = dc2._cd,
                    Name = "CAN2",
                    NodeType = TreeNodeType.CAN,
                    CurCanNetWorkID = EnumDefine.eNetWorkID.CAN2,
                    IsOpen = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.CAN2].state,
                    CurCanBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.CAN2].cantypes,
                    CurCanFDBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.CAN2].canfdtypes,
                    IsOpenCanRes = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.CAN2].resState
                }
                );
            dc2.Children[0].Children[1].CanChannleDefintionItem = instance.CanChannleDefintionItem;
            if (dc2.Children[0].Children[1].IsOpen == true)
            {
                dc2.Children[0].Children[1].CanChannleDefintionValue = instance.CanChannleDefintionItem.Last();
            }




            //CAN3
            dc2.Children[0].AddChild(
                new DedevicChd()
                {
                    _cd = dc2._cd,
                    Name = "CAN3",
                    NodeType = TreeNodeType.CAN,
                    CurCanNetWorkID = EnumDefine.eNetWorkID.CAN3,
                    IsOpen = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.CAN3].state,
                    CurCanBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.CAN3].cantypes,
                    CurCanFDBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.CAN3].canfdtypes,
                    IsOpenCanRes = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.CAN3].resState

                }
                );
            dc2.Children[0].Children[2].CanChannleDefintionItem = instance.CanChannleDefintionItem;
            if (dc2.Children[0].Children[2].IsOpen == true)
            {
                dc2.Children[0].Children[2].CanChannleDefintionValue = instance.CanChannleDefintionItem.Last();
            }


            //CAN4
            dc2.Children[0].AddChild(
                new DedevicChd()
                {
                    _cd = dc2._cd,
                    Name = "CAN4",
                    NodeType = TreeNodeType.CAN,
                    CurCanNetWorkID = EnumDefine.eNetWorkID.CAN4,
                    IsOpen = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.CAN4].state,
                    CurCanBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.CAN4].cantypes,
                    CurCanFDBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.CAN4].canfdtypes,
                    IsOpenCanRes = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.CAN4].resState
                }
                );
            dc2.Children[0].Children[3].CanChannleDefintionItem = instance.CanChannleDefintionItem;
            if (dc2.Children[0].Children[3].IsOpen == true)
            {
                dc2.Children[0].Children[3].CanChannleDefintionValue = instance.CanChannleDefintionItem.Last();
            }




            //CAN5
            dc2.Children[0].AddChild(
                new DedevicChd()
                {
                    _cd = dc2._cd,
                    Name = "CAN5",
                    NodeType = TreeNodeType.CAN,
                    CurCanNetWorkID = EnumDefine.eNetWorkID.CAN5,
                    IsOpen = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.CAN5].state,
                    CurCanBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.CAN5].cantypes,
                    IsOpenCanRes = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.CAN5].resState
                }
                );
            dc2.Children[0].Children[4].CanChannleDefintionItem = instance.CanChannleDefintionItem;
            if (dc2.Children[0].Children[4].IsOpen == true)
            {
                dc2.Children[0].Children[4].CanChannleDefintionValue = instance.CanChannleDefintionItem.Last();
            }



            //LIN1
            dc2.AddChild(new DedevicChd() { Name = "LIN" });
            dc2.Children[1].AddChild(
              new DedevicChd()
              {
                  Name = "LIN1",
                  NodeType = TreeNodeType.CAN,
                  CurLinNetWorkID = EnumDefine.eNetWorkID.LIN1,
                  IsOpen = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.LIN1].state,
                  CurLinBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.LIN1].lintypes,
              }
              );
            dc2.Children[1].Children[0].LinChannleDefintionItem = instance.LinChannleDefintionItem;
            if (dc2.Children[1].Children[0].IsOpen == true)
            {
                dc2.Children[1].Children[0].LinChannleDefintionValue = instance.LinChannleDefintionItem.Last();
            }



            //LIN2
            dc2.Children[1].AddChild(
            new DedevicChd()
            {
                Name = "LIN2",
                NodeType = TreeNodeType.CAN,
                CurLinNetWorkID = EnumDefine.eNetWorkID.LIN2,
                IsOpen = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.LIN2].state,
                CurLinBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.LIN2].lintypes,
            }
            );
            dc2.Children[1].Children[1].LinChannleDefintionItem = instance.LinChannleDefintionItem;
            if (dc2.Children[1].Children[1].IsOpen == true)
            {
                dc2.Children[1].Children[1].LinChannleDefintionValue = instance.LinChannleDefintionItem.Last();
            }



            //LIN3
            dc2.Children[1].AddChild(
            new DedevicChd()
            {
                Name = "LIN3",
                NodeType = TreeNodeType.CAN,
                CurLinNetWorkID = EnumDefine.eNetWorkID.LIN3,
                IsOpen = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.LIN3].state,
                CurLinBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.LIN3].lintypes,
            }
            );
            dc2.Children[1].Children[2].LinChannleDefintionItem = instance.LinChannleDefintionItem;
            if (dc2.Children[1].Children[2].IsOpen == true)
            {
                dc2.Children[1].Children[2].LinChannleDefintionValue = instance.LinChannleDefintionItem.Last();
            }




            //LIN4
            dc2.Children[1].AddChild(
            new DedevicChd()
            {
                Name = "LIN4",
                NodeType = TreeNodeType.CAN,
                CurLinNetWorkID = EnumDefine.eNetWorkID.LIN4,
                IsOpen = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.LIN4].state,
                CurLinBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.LIN4].lintypes,
            }
            );
            dc2.Children[1].Children[3].LinChannleDefintionItem = instance.LinChannleDefintionItem;
            if (dc2.Children[1].Children[3].IsOpen == true)
            {
                dc2.Children[1].Children[3].LinChannleDefintionValue = instance.LinChannleDefintionItem.Last();
            }





        }

        /// <summary>
        /// Same copy, check and register sequence as SetDevice_VC01, applied to the nine channels
        /// laid out by CreateOpenDeveice_VC02A. Up to nine names are checked together, so CAN1 and
        /// LIN2 both named "X" counts as a repeat and rejects the device.
        /// </summary>
        public void SetDevice_VC02A(CurdDevice _cd, DedevicChd dc)
        {
            try
            {
                // CAN1 to CAN4 also write back the FD baud rate. CAN5 writes only state, baud
                // rate, termination and read-only.
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.CAN1].state = dc.Children[0].Children[0].IsOpen;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.CAN1].cantypes = dc.Children[0].Children[0].CurCanBaudRate;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.CAN1].canfdtypes = dc.Children[0].Children[0].CurCanFDBaudRate;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.CAN1].resState = dc.Children[0].Children[0].IsOpenCanRes;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.CAN1].isreadonly = dc.Children[0].Children[0].IsReadOnly;


                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.CAN2].state = dc.Children[0].Children[1].IsOpen;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.CAN2].cantypes = dc.Children[0].Children[1].CurCanBaudRate;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.CAN2].canfdtypes = dc.Children[0].Children[1].CurCanFDBaudRate;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.CAN2].resState = dc.Children[0].Children[1].IsOpenCanRes;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.CAN2].isreadonly = dc.Children[0].Children[1].IsReadOnly;

                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.CAN3].state = dc.Children[0].Children[2].IsOpen;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.CAN3].cantypes = dc.Children[0].Children[2].CurCanBaudRate;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.CAN3].canfdtypes = dc.Children[0].Children[2].CurCanFDBaudRate;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.CAN3].resState = dc.Children[0].Children[2].IsOpenCanRes;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.CAN3].isreadonly = dc.Children[0].Children[2].IsReadOnly;



                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.CAN4].state = dc.Children[0].Children[3].IsOpen;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.CAN4].cantypes = dc.Children[0].Children[3].CurCanBaudRate;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.CAN4].canfdtypes = dc.Children[0].Children[3].CurCanFDBaudRate;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.CAN4].resState = dc.Children[0].Children[3].IsOpenCanRes;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.CAN4].isreadonly = dc.Children[0].Children[3].IsReadOnly;



                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.CAN5].state = dc.Children[0].Children[4].IsOpen;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.CAN5].cantypes = dc.Children[0].Children[4].CurCanBaudRate;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.CAN5].resState = dc.Children[0].Children[4].IsOpenCanRes;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.CAN5].isreadonly = dc.Children[0].Children[4].IsReadOnly;






                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.LIN1].state = dc.Children[1].Children[0].IsOpen;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.LIN1].lintypes = dc.Children[1].Children[0].CurLinBaudRate;

                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.LIN2].state = dc.Children[1].Children[1].IsOpen;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.LIN2].lintypes = dc.Children[1].Children[1].CurLinBaudRate;


                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.LIN3].state = dc.Children[1].Children[2].IsOpen;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.LIN3].lintypes = dc.Children[1].Children[2].CurLinBaudRate;

                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.LIN4].state = dc.Children[1].Children[3].IsOpen;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.LIN4].lintypes = dc.Children[1].Children[3].CurLinBaudRate;



                List<String> tmplist = new List<string>();
                if (dc.Children[0].Children[0].IsOpen)
                {
                    tmplist.Add(dc.Children[0].Children[0].CanChannleDefintionValue);
                }

                if (dc.Children[0].Children[1].IsOpen)
                {
                    tmplist.Add(dc.Children[0].Children[1].CanChannleDefintionValue);
                }

                if (dc.Children[0].Children[2].IsOpen)
                {
                    tmplist.Add(dc.Children[0].Children[2].CanChannleDefintionValue);
                }

                if (dc.Children[0].Children[3].IsOpen)
                {
                    tmplist.Add(dc.Children[0].Children[3].CanChannleDefintionValue);
                }

                if (dc.Children[0].Children[4].IsOpen)
                {
                    tmplist.Add(dc.Children[0].Children[4].CanChannleDefintionValue);
                }

                if (dc.Children[1].Children[0].IsOpen)
                {
                    tmplist.Add(dc.Children[1].Children[0].LinChannleDefintionValue);
                }

                if (dc.Children[1].Children[1].IsOpen)
                {
                    tmplist.Add(dc.Children[1].Children[1].LinChannleDefintionValue);
                }

                if (dc.Children[1].Children[2].IsOpen)
                {
                    tmplist.Add(dc.Children[1].Children[2].LinChannleDefintionValue);
                }

                if (dc.Children[1].Children[3].IsOpen)
                {
                    tmplist.Add(dc.Children[1].Children[3].LinChannleDefintionValue);
                }

                var valueEmpty = Array.Exists(tmplist.ToArray(), string.IsNullOrEmpty);

                if (valueEmpty)
                {
                    throw new Exception("请设置，已打开设备通道中的【通道名称定义】");
                }

                // The option lists give distinct labels within each family, so two channels
                // collide only when they were given the same label, for example both CAN1 and CAN2
                // set to "CAN1" from the shared list.
                if (hasRepeat(tmplist.ToArray()) || tmplist.Where(x => FireConfigMode.instance.DeFCuDevi.ContainsKey(x) == true).Count() > 0)
                {
                    throw new Exception("已打开设备通道中的【通道名称定义】存在重复项，请修改");
                }


                if (dc.Children[0].Children[0].IsOpen)
                {
                    FireConfigMode.instance.DeFCuDevi.Add(dc.Children[0].Children[0].CanChannleDefintionValue, CreateCurChannle(_cd, dc.Children[0].Children[0]));
                }

                if (dc.Children[0].Children[1].IsOpen)
                {
                    FireConfigMode.instance.DeFCuDevi.Add(dc.Children[0].Children[1].CanChannleDefintionValue, CreateCurChannle(_cd, dc.Children[0].Children[1]));
                }

                if (dc.Children[0].Children[2].IsOpen)
                {
                    FireConfigMode.instance.DeFCuDevi.Add(dc.Children[0].Children[2].CanChannleDefintionValue, CreateCurChannle(_cd, dc.Children[0].Children[2]));
                }

                if (dc.Children[0].Children[3].IsOpen)
                {
                    FireConfigMode.instance.DeFCuDevi.Add(dc.Children[0].Children[3].CanChannleDefintionValue, CreateCurChannle(_cd, dc.Children[0].Children[3]));
                }

                if (dc.Children[0].Children[4].IsOpen)
                {
                    FireConfigMode.instance.DeFCuDevi.Add(dc.Children[0].Children[4].CanChannleDefintionValue, CreateCurChannle(_cd, dc.Children[0].Children[4]));
                }

                if (dc.Children[1].Children[0].IsOpen)
                {
                    FireConfigMode.instance.DeFCuDevi.Add(dc.Children[1].Children[0].LinChannleDefintionValue, CreateCurChannle(_cd, dc.Children[1].Children[0]));
                }

                if (dc.Children[1].Children[1].IsOpen)
                {
                    FireConfigMode.instance.DeFCuDevi.Add(dc.Children[1].Children[1].LinChannleDefintionValue, CreateCurChannle(_cd, dc.Children[1].Children[1]));
                }

                if (dc.Children[1].Children[2].IsOpen)
                {
                    FireConfigMode.instance.DeFCuDevi.Add(dc.Children[1].Children[2].LinChannleDefintionValue, CreateCurChannle(_cd, dc.Children[1].Children[2]));
                }

                if (dc.Children[1].Children[3].IsOpen)
                {
                    FireConfigMode.instance.DeFCuDevi.Add(dc.Children[1].Children[3].LinChannleDefintionValue, CreateCurChannle(_cd, dc.Children[1].Children[3]));
                }
            }
            catch (Exception EX)
            {
                throw EX;
            }

        }



        /// <summary>
        /// Shared by VALUECAN3 and VALUECAN4. From here on the two are told apart only through the
        /// type part of the node name.
        /// </summary>
        public DedevicChd CreateDevice_ValueCan(CurdDevice _cd)
        {
            DedevicChd _tvaluecan = new DedevicChd()
            {
                _cd = _cd,
                Name = string.Format("{0}:{1}", (HardwareTypes)_cd.CurDevice.DeviceInfo.DeviceType, _cd.CurDevice.DeviceString),
                NodeType = TreeNodeType.Device,
            };

            return _tvaluecan;
        }

        /// <summary>
        /// ValueCAN3 layout: a single CAN group with HSCAN at index 0 and MSCAN at index 1, mapped
        /// to NET_HSCAN and NET_MSCAN, with no LIN group and no FD rate. As with the LIN nodes,
        /// these channel nodes get no _cd.
        /// </summary>
        public void CreateOpenDeveice_ValueCan3(DedevicChd dc2)
        {

            //CAN1
            dc2.AddChild(new DedevicChd() { Name = "CAN" });
            dc2.Children[0].AddChild(
                new DedevicChd()
                {
                    Name = "HSCAN",
                    NodeType = TreeNodeType.CAN,
                    CurCanNetWorkID = EnumDefine.eNetWorkID.NET_HSCAN,
                    IsOpen = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.NET_HSCAN].state,
                    CurCanBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.NET_HSCAN].cantypes,
                }
                );
            dc2.Children[0].Children[0].CanChannleDefintionItem = instance.CanChannleDefintionItem;
            if (dc2.Children[0].Children[0].IsOpen == true)
            {
                dc2.Children[0].Children[0].CanChannleDefintionValue = instance.CanChannleDefintionItem.Last();
            }






            //CAN2
            dc2.Children[0].AddChild(
                new DedevicChd()
                {
                    Name = "MSCAN",
                    NodeType = TreeNodeType.CAN,
                    CurCanNetWorkID = EnumDefine.eNetWorkID.NET_MSCAN,
                    IsOpen = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.NET_MSCAN].state,
                    CurCanBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.NET_MSCAN].cantypes,
                }
                );
            dc2.Children[0].Children[1].CanChannleDefintionItem = instance.CanChannleDefintionItem;
            if (dc2.Children[0].Children[1].IsOpen == true)
            {
                dc2.Children[0].Children[1].CanChannleDefintionValue = instance.CanChannleDefintionItem.Last();
            }




        }

        /// <summary>
        /// ValueCAN4 layout: HSCAN and HSCAN2 under the CAN group, each also seeded with an FD baud
        /// rate. The second channel differs from ValueCAN3's, so each layout must be paired with
        /// its own SetDevice_ method.
        /// </summary>
        public void CreateOpenDeveice_ValueCan4(DedevicChd dc2)
        {

            //CAN1
            dc2.AddChild(new DedevicChd() { Name = "CAN" });
            dc2.Children[0].AddChild(
                new DedevicChd()
                {
                    Name = "HSCAN",
                    NodeType = TreeNodeType.CAN,
                    CurCanNetWorkID = EnumDefine.eNetWorkID.NET_HSCAN,
                    IsOpen = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.NET_HSCAN].state,
                    CurCanBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.NET_HSCAN].cantypes,
                    CurCanFDBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.NET_HSCAN].canfdtypes
                }
                );
            dc2.Children[0].Children[0].CanChannleDefintionItem = instance.CanChannleDefintionItem;
            if (dc2.Children[0].Children[0].IsOpen == true)
            {
                dc2.Children[0].Children[0].CanChannleDefintionValue = instance.CanChannleDefintionItem.Last();
            }






            //CAN2
            dc2.Children[0].AddChild(
                new DedevicChd()
                {
                    Name = "HSCAN2",
                    NodeType = TreeNodeType.CAN,
                    CurCanNetWorkID = EnumDefine.eNetWorkID.NET_HSCAN2,
                    IsOpen = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.NET_HSCAN2].state,
                    CurCanBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.NET_HSCAN2].cantypes,
                    CurCanFDBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.NET_HSCAN2].canfdtypes
                }
                );
            dc2.Children[0].Children[1].CanChannleDefintionItem = instance.CanChannleDefintionItem;
            if (dc2.Children[0].Children[1].IsOpen == true)
            {
                dc2.Children[0].Children[1].CanChannleDefintionValue = instance.CanChannleDefintionItem.Last();
            }



        }

        /// <summary>
        /// Writes only state and baud rate for the two CAN channels, then runs the shared name
        /// checks. With neither channel open the name list is empty, both checks pass and nothing
        /// is registered.
        /// </summary>
        public void SetDevice_ValueCan3(CurdDevice _cd, DedevicChd dc)
        {
            try
            {
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.NET_HSCAN].state = dc.Children[0].Children[0].IsOpen;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.NET_HSCAN].cantypes = dc.Children[0].Children[0].CurCanBaudRate;

                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.NET_MSCAN].state = dc.Children[0].Children[1].IsOpen;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.NET_MSCAN].cantypes = dc.Children[0].Children[1].CurCanBaudRate;


                List<String> tmplist = new List<string>();
                if (dc.Children[0].Children[0].IsOpen)
                {
                    tmplist.Add(dc.Children[0].Children[0].CanChannleDefintionValue);
                }

                if (dc.Children[0].Children[1].IsOpen)
                {
                    tmplist.Add(dc.Children[0].Children[1].CanChannleDefintionValue);
                }

                var valueEmpty = Array.Exists(tmplist.ToArray(), string.IsNullOrEmpty);

                if (valueEmpty)
                {
                    throw new Exception("请设置，已打开设备通道中的【通道名称定义】");
                }

                if (hasRepeat(tmplist.ToArray()) || tmplist.Where(x => FireConfigMode.instance.DeFCuDevi.ContainsKey(x) == true).Count() > 0)
                {
                    throw new Exception("已打开设备通道中的【通道名称定义】存在重复项，请修改");
                }


                if (dc.Children[0].Children[0].IsOpen)
                {
                    FireConfigMode.instance.DeFCuDevi.Add(dc.Children[0].Children[0].CanChannleDefintionValue, CreateCurChannle(_cd, dc.Children[0].Children[0]));
                }

                if (dc.Children[0].Children[1].IsOpen)
                {
                    FireConfigMode.instance.DeFCuDevi.Add(dc.Children[0].Children[1].CanChannleDefintionValue, CreateCurChannle(_cd, dc.Children[0].Children[1]));
                }

               
            }
            catch (Exception EX)
            {
                throw EX;
            }

        }


        /// <summary>
        /// ValueCAN4 counterpart that also writes the FD rate for HSCAN and HSCAN2. Its checks and
        /// its registration match SetDevice_ValueCan3.
        /// </summary>
        public void SetDevice_ValueCan4(CurdDevice _cd, DedevicChd dc)
        {
            try
            {
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.NET_HSCAN].state = dc.Children[0].Children[0].IsOpen;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.NET_HSCAN].cantypes = dc.Children[0].Children[0].CurCanBaudRate;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.NET_HSCAN].canfdtypes = dc.Children[0].Children[0].CurCanFDBaudRate;

                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.NET_HSCAN2].state = dc.Children[0].Children[1].IsOpen;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.NET_HSCAN2].cantypes = dc.Children[0].Children[1].CurCanBaudRate;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.NET_HSCAN2].canfdtypes = dc.Children[0].Children[1].CurCanFDBaudRate;


                List<String> tmplist = new List<string>();
                if (dc.Children[0].Children[0].IsOpen)
                {
                    tmplist.Add(dc.Children[0].Children[0].CanChannleDefintionValue);
                }

                if (dc.Children[0].Children[1].IsOpen)
                {
                    tmplist.Add(dc.Children[0].Children[1].CanChannleDefintionValue);
                }

                var valueEmpty = Array.Exists(tmplist.ToArray(), string.IsNullOrEmpty);

                if (valueEmpty)
                {
                    throw new Exception("请设置，已打开设备通道中的【通道名称定义】");
                }

                if (hasRepeat(tmplist.ToArray()) || tmplist.Where(x => FireConfigMode.instance.DeFCuDevi.ContainsKey(x) == true).Count() > 0)
                {
                    throw new Exception("已打开设备通道中的【通道名称定义】存在重复项，请修改");
                }


                if (dc.Children[0].Children[0].IsOpen)
                {
                    FireConfigMode.instance.DeFCuDevi.Add(dc.Children[0].Children[0].CanChannleDefintionValue, CreateCurChannle(_cd, dc.Children[0].Children[0]));
                }

                if (dc.Children[0].Children[1].IsOpen)
                {
                    FireConfigMode.instance.DeFCuDevi.Add(dc.Children[0].Children[1].CanChannleDefintionValue, CreateCurChannle(_cd, dc.Children[0].Children[1]));
                }

            }
            catch (Exception EX)
            {
                throw EX;
            }

        }







        /// <summary>
        /// Generic device node for FIRE hardware; its channel groups come from
        /// CreateOpenDeveice_Fire.
        /// </summary>
        public DedevicChd CreateDevice_Fire(CurdDevice _cd)
        {
            DedevicChd _tvaluecan = new DedevicChd()
            {
                _cd = _cd,
                Name = string.Format("{0}:{1}", (HardwareTypes)_cd.CurDevice.DeviceInfo.DeviceType, _cd.CurDevice.DeviceString),
                NodeType = TreeNodeType.Device,
            };
            return _tvaluecan;
        }

        /// <summary>
        /// FIRE layout: six CAN channels at Children[0].Children[0..5] (HSCAN, MSCAN, HSCAN2,
        /// HSCAN3, LSFTCAN, SWCAN) and four LIN channels at Children[1].Children[0..3], mapped to
        /// NET_LIN through NET_LIN4. None has an FD or termination setting. SetDevice_Fire depends
        /// on this exact order.
        /// </summary>
        public void CreateOpenDeveice_Fire(DedevicChd dc2)
        {


            //CAN1
            dc2.AddChild(new DedevicChd() { Name = "CAN" });
            dc2.Children[0].AddChild(
                new DedevicChd()
                {
                    Name = "HSCAN",
                    NodeType = TreeNodeType.CAN,
                    CurCanNetWorkID = EnumDefine.eNetWorkID.NET_HSCAN,
                    IsOpen = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.NET_HSCAN].state,
                    CurCanBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.NET_HSCAN].cantypes,
                }
                );
            dc2.Children[0].Children[0].CanChannleDefintionItem = instance.CanChannleDefintionItem;
            if (dc2.Children[0].Children[0].IsOpen == true)
            {
                dc2.Children[0].Children[0].CanChannleDefintionValue = instance.CanChannleDefintionItem.Last();
            }






            //CAN2
            dc2.Children[0].AddChild(
                new DedevicChd()
                {
                    Name = "MSCAN",
                    NodeType = TreeNodeType.CAN,
                    CurCanNetWorkID = EnumDefine.eNetWorkID.NET_MSCAN,
                    IsOpen = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.NET_MSCAN].state,
                    CurCanBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.NET_MSCAN].cantypes,
                }
                );
            dc2.Children[0].Children[1].CanChannleDefintionItem = instance.CanChannleDefintionItem;
            if (dc2.Children[0].Children[1].IsOpen == true)
            {
                dc2.Children[0].Children[1].CanChannleDefintionValue = instance.CanChannleDefintionItem.Last();
            }







            //CAN3
            dc2.Children[0].AddChild(
                new DedevicChd()
                {
                    Name = "HSCAN2",
                    NodeType = TreeNodeType.CAN,
                    CurCanNetWorkID = EnumDefine.eNetWorkID.NET_HSCAN2,
                    IsOpen = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.NET_HSCAN2].state,
                    CurCanBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.NET_HSCAN2].cantypes,
                }
                );
            dc2.Children[0].Children[2].CanChannleDefintionItem = instance.CanChannleDefintionItem;
            if (dc2.Children[0].Children[2].IsOpen == true)
            {
                dc2.Children[0].Children[2].CanChannleDefintionValue = instance.CanChannleDefintionItem.Last();
            }






            //CAN4
            dc2.Children[0].AddChild(
                new DedevicChd()
                {
                    Name = "HSCAN3",
                    NodeType = TreeNodeType.CAN,
                    CurCanNetWorkID = EnumDefine.eNetWorkID.NET_HSCAN3,
                    IsOpen = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.NET_HSCAN3].state,
                    CurCanBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.NET_HSCAN3].cantypes,
                }
                );
            dc2.Children[0].Children[3].CanChannleDefintionItem = instance.CanChannleDefintionItem;
            if (dc2.Children[0].Children[3].IsOpen == true)
            {
                dc2.Children[0].Children[3].CanChannleDefintionValue = instance.CanChannleDefintionItem.Last();
            }






            //CAN5
            dc2.Children[0].AddChild(
                new DedevicChd()
                {
                    Name = "LSFTCAN",
                    NodeType = TreeNodeType.CAN,
                    CurCanNetWorkID = EnumDefine.eNetWorkID.NET_LSFTCAN,
                    IsOpen = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.NET_LSFTCAN].state,
                    CurCanBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.NET_LSFTCAN].cantypes,
                }
                );
            dc2.Children[0].Children[4].CanChannleDefintionItem = instance.CanChannleDefintionItem;
            if (dc2.Children[0].Children[4].IsOpen == true)
            {
                dc2.Children[0].Children[4].CanChannleDefintionValue = instance.CanChannleDefintionItem.Last();
            }






            //CAN6
            dc2.Children[0].AddChild(
                new DedevicChd()
                {
                    Name = "SWCAN",
                    NodeType = TreeNodeType.CAN,
                    CurCanNetWorkID = EnumDefine.eNetWorkID.NET_SWCAN,
                    IsOpen = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.NET_SWCAN].state,
                    CurCanBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.NET_SWCAN].cantypes,
                }
                );
            dc2.Children[0].Children[5].CanChannleDefintionItem = instance.CanChannleDefintionItem;
            if (dc2.Children[0].Children[5].IsOpen == true)
            {
                dc2.Children[0].Children[5].CanChannleDefintionValue = instance.CanChannleDefintionItem.Last();
            }






            //LIN1
            dc2.AddChild(new DedevicChd() { Name = "LIN" });
            dc2.Children[1].AddChild(
              new DedevicChd()
              {
                  Name = "LIN1",
                  NodeType = TreeNodeType.CAN,
                  CurLinNetWorkID = EnumDefine.eNetWorkID.NET_LIN,
                  IsOpen = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.NET_LIN].state,
                  CurLinBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.NET_LIN].lintypes,
              }
              );
            // The first LIN node is shown as "LIN1" but keyed to NET_LIN. The display name and the
            // network ID come from separate literals, so renaming one does not change the other.
            dc2.Children[1].Children[0].LinChannleDefintionItem = instance.LinChannleDefintionItem;
            if (dc2.Children[1].Children[0].IsOpen == true)
            {
                dc2.Children[1].Children[0].LinChannleDefintionValue = instance.LinChannleDefintionItem.Last();
            }



            //LIN2
            dc2.Children[1].AddChild(
            new DedevicChd()
            {
                Name = "LIN2",
                NodeType = TreeNodeType.CAN,
                CurLinNetWorkID = EnumDefine.eNetWorkID.NET_LIN2,
                IsOpen = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.NET_LIN2].state,
                CurLinBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.NET_LIN2].lintypes,
            }
            );
            dc2.Children[1].Children[1].LinChannleDefintionItem = instance.LinChannleDefintionItem;
            if (dc2.Children[1].Children[1].IsOpen == true)
            {
                dc2.Children[1].Children[1].LinChannleDefintionValue = instance.LinChannleDefintionItem.Last();
            }



            //LIN3
            dc2.Children[1].AddChild(
            new DedevicChd()
            {
                Name = "LIN3",
                NodeType = TreeNodeType.CAN,
                CurLinNetWorkID = EnumDefine.eNetWorkID.NET_LIN3,
                IsOpen = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.NET_LIN3].state,
                CurLinBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.NET_LIN3].lintypes,
            }
            );
            dc2.Children[1].Children[2].LinChannleDefintionItem = instance.LinChannleDefintionItem;
            if (dc2.Children[1].Children[2].IsOpen == true)
            {
                dc2.Children[1].Children[2].LinChannleDefintionValue = instance.LinChannleDefintionItem.Last();
            }




            //LIN4
            dc2.Children[1].AddChild(
            new DedevicChd()
            {
                Name = "LIN4",
                NodeType = TreeNodeType.CAN,
                CurLinNetWorkID = EnumDefine.eNetWorkID.NET_LIN4,
                IsOpen = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.NET_LIN4].state,
                CurLinBaudRate = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.NET_LIN4].lintypes,
            }
            );
            dc2.Children[1].Children[3].LinChannleDefintionItem = instance.LinChannleDefintionItem;
            if (dc2.Children[1].Children[3].IsOpen == true)
            {
                dc2.Children[1].Children[3].LinChannleDefintionValue = instance.LinChannleDefintionItem.Last();
            }





        }

        /// <summary>
        /// Copies state and baud rate for all ten FIRE channels, then applies the shared name
        /// checks and registration. Up to ten names are compared in one hasRepeat pass.
        /// </summary>
        public void SetDevice_Fire(CurdDevice _cd, DedevicChd dc)
        {
            try
            {
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.NET_HSCAN].state = dc.Children[0].Children[0].IsOpen;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.NET_HSCAN].cantypes = dc.Children[0].Children[0].CurCanBaudRate;


                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.NET_MSCAN].state = dc.Children[0].Children[1].IsOpen;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.NET_MSCAN].cantypes = dc.Children[0].Children[1].CurCanBaudRate;


                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.NET_HSCAN2].state = dc.Children[0].Children[2].IsOpen;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.NET_HSCAN2].cantypes = dc.Children[0].Children[2].CurCanBaudRate;


                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.NET_HSCAN3].state = dc.Children[0].Children[3].IsOpen;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.NET_HSCAN3].cantypes = dc.Children[0].Children[3].CurCanBaudRate;


                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.NET_LSFTCAN].state = dc.Children[0].Children[4].IsOpen;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.NET_LSFTCAN].cantypes = dc.Children[0].Children[4].CurCanBaudRate;


                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.NET_SWCAN].state = dc.Children[0].Children[5].IsOpen;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.NET_SWCAN].cantypes = dc.Children[0].Children[5].CurCanBaudRate;




                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.NET_LIN].state = dc.Children[1].Children[0].IsOpen;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.NET_LIN].lintypes = dc.Children[1].Children[0].CurLinBaudRate;

                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.NET_LIN2].state = dc.Children[1].Children[1].IsOpen;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.NET_LIN2].lintypes = dc.Children[1].Children[1].CurLinBaudRate;

                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.NET_LIN3].state = dc.Children[1].Children[2].IsOpen;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.NET_LIN3].lintypes = dc.Children[1].Children[2].CurLinBaudRate;

                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.NET_LIN4].state = dc.Children[1].Children[3].IsOpen;
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.NET_LIN4].lintypes = dc.Children[1].Children[3].CurLinBaudRate;



                List<String> tmplist = new List<string>();
                if (dc.Children[0].Children[0].IsOpen)
                {
                    tmplist.Add(dc.Children[0].Children[0].CanChannleDefintionValue);
                }

                if (dc.Children[0].Children[1].IsOpen)
                {
                    tmplist.Add(dc.Children[0].Children[1].CanChannleDefintionValue);
                }

                if (dc.Children[0].Children[2].IsOpen)
                {
                    tmplist.Add(dc.Children[0].Children[2].CanChannleDefintionValue);
                }

                if (dc.Children[0].Children[3].IsOpen)
                {
                    tmplist.Add(dc.Children[0].Children[3].CanChannleDefintionValue);
                }

                if (dc.Children[0].Children[4].IsOpen)
                {
                    tmplist.Add(dc.Children[0].Children[4].CanChannleDefintionValue);
                }

                if (dc.Children[0].Children[5].IsOpen)
                {
                    tmplist.Add(dc.Children[0].Children[5].CanChannleDefintionValue);
                }

                if (dc.Children[1].Children[0].IsOpen)
                {
                    tmplist.Add(dc.Children[1].Children[0].LinChannleDefintionValue);
                }

                if (dc.Children[1].Children[1].IsOpen)
                {
                    tmplist.Add(dc.Children[1].Children[1].LinChannleDefintionValue);
                }

                if (dc.Children[1].Children[2].IsOpen)
                {
                    tmplist.Add(dc.Children[1].Children[2].LinChannleDefintionValue);
                }

                if (dc.Children[1].Children[3].IsOpen)
                {
                    tmplist.Add(dc.Children[1].Children[3].LinChannleDefintionValue);
                }

                var valueEmpty = Array.Exists(tmplist.ToArray(), string.IsNullOrEmpty);

                if (valueEmpty)
                {
                    throw new Exception("请设置，已打开设备通道中的【通道名称定义】");
                }

                if (hasRepeat(tmplist.ToArray()) || tmplist.Where(x => FireConfigMode.instance.DeFCuDevi.ContainsKey(x) == true).Count() > 0)
                {
                    throw new Exception("已打开设备通道中的【通道名称定义】存在重复项，请修改");
                }


                if (dc.Children[0].Children[0].IsOpen)
                {
                    FireConfigMode.instance.DeFCuDevi.Add(dc.Children[0].Children[0].CanChannleDefintionValue, CreateCurChannle(_cd, dc.Children[0].Children[0]));
                }

                if (dc.Children[0].Children[1].IsOpen)
                {
                    FireConfigMode.instance.DeFCuDevi.Add(dc.Children[0].Children[1].CanChannleDefintionValue, CreateCurChannle(_cd, dc.Children[0].Children[1]));
                }

                if (dc.Children[0].Children[2].IsOpen)
                {
                    FireConfigMode.instance.DeFCuDevi.Add(dc.Children[0].Children[2].CanChannleDefintionValue, CreateCurChannle(_cd, dc.Children[0].Children[2]));
                }

                if (dc.Children[0].Children[3].IsOpen)
                {
                    FireConfigMode.instance.DeFCuDevi.Add(dc.Children[0].Children[3].CanChannleDefintionValue, CreateCurChannle(_cd, dc.Children[0].Children[3]));
                }

                if (dc.Children[0].Children[4].IsOpen)
                {
                    FireConfigMode.instance.DeFCuDevi.Add(dc.Children[0].Children[4].CanChannleDefintionValue, CreateCurChannle(_cd, dc.Children[0].Children[4]));
                }

                if (dc.Children[0].Children[5].IsOpen)
                {
                    FireConfigMode.instance.DeFCuDevi.Add(dc.Children[0].Children[5].CanChannleDefintionValue, CreateCurChannle(_cd, dc.Children[0].Children[5]));
                }

                if (dc.Children[1].Children[0].IsOpen)
                {
                    FireConfigMode.instance.DeFCuDevi.Add(dc.Children[1].Children[0].LinChannleDefintionValue, CreateCurChannle(_cd, dc.Children[1].Children[0]));
                }

                if (dc.Children[1].Children[1].IsOpen)
                {
                    FireConfigMode.instance.DeFCuDevi.Add(dc.Children[1].Children[1].LinChannleDefintionValue, CreateCurChannle(_cd, dc.Children[1].Children[1]));
                }

                if (dc.Children[1].Children[2].IsOpen)
                {
                    FireConfigMode.instance.DeFCuDevi.Add(dc.Children[1].Children[2].LinChannleDefintionValue, CreateCurChannle(_cd, dc.Children[1].Children[2]));
                }

                if (dc.Children[1].Children[3].IsOpen)
                {
                    FireConfigMode.instance.DeFCuDevi.Add(dc.Children[1].Children[3].LinChannleDefintionValue, CreateCurChannle(_cd, dc.Children[1].Children[3]));
                }
            }
            catch (Exception EX)
            {
                throw EX;
            }

        }



        /// <summary>
        /// Node builder for the two-channel virtual serial device; its one IIC channel is added by
        /// CreateOpenDeveice_VS01.
        /// </summary>
        public DedevicChd CreateDevice_VS01(CurdDevice _cd)
        {
            DedevicChd _tvs01 = new DedevicChd()
            {
                _cd = _cd,
                Name = string.Format("{0}:{1}", (HardwareTypes)_cd.CurDevice.DeviceInfo.DeviceType, _cd.CurDevice.DeviceString),
                NodeType = TreeNodeType.Device,
            };

            return _tvs01;
        }


        /// <summary>
        /// Virtual serial layout: an "IIC" group at Children[0] with one IIC1 channel and no baud
        /// rate. Its option list comes from the IIC numbering, so the default name has the form
        /// "IICn".
        /// </summary>
        public void CreateOpenDeveice_VS01(DedevicChd dc2)
        {

            //IIC1
            dc2.AddChild(new DedevicChd() { Name = "IIC" });
            dc2.Children[0].AddChild(
                new DedevicChd()
                {
                    _cd = dc2._cd,
                    Name = "IIC1",
                    NodeType = TreeNodeType.CAN,
                    IsOpen = dc2._cd.CurDevice.RelayOpenDeviceChannel[eNetWorkID.IIC1].state,
                }
                );
            dc2.Children[0].Children[0].IICChannleDefintionItem = instance.IICChannleDefintionItem;
            if (dc2.Children[0].Children[0].IsOpen == true)
            {
                // Defaults to the last IIC label. Like the CAN and LIN defaults, this needs a
                // non-empty list.
                dc2.Children[0].Children[0].IICChannleDefintionValue = instance.IICChannleDefintionItem.Last();
            }
        }

        /// <summary>
        /// Writes only the IIC1 open state, then checks and registers its name. CreateCurChannle
        /// copies only CAN and LIN fields, so the definition stored for an IIC channel holds
        /// whatever those properties are on the IIC node, and this class never sets them there.
        /// </summary>
        public void SetDevice_VS01(CurdDevice _cd, DedevicChd dc)
        {
            try
            {
                _cd.CurDevice.DeviceChannel[_cd.CurDevice.DeviceType][eNetWorkID.IIC1].state = dc.Children[0].Children[0].IsOpen;

                List<String> tmplist = new List<string>();
                if (dc.Children[0].Children[0].IsOpen)
                {
                    tmplist.Add(dc.Children[0].Children[0].IICChannleDefintionValue);
                }

                

                var valueEmpty = Array.Exists(tmplist.ToArray(), string.IsNullOrEmpty);

                if (valueEmpty)
                {
                    throw new Exception("请设置，已打开设备通道中的【通道名称定义】");
                }

                // With a single IIC channel hasRepeat cannot fire. The test that can reject here
                // is the clash with names already put in DeFCuDevi by earlier devices.
                if (hasRepeat(tmplist.ToArray()) || tmplist.Where(x => FireConfigMode.instance.DeFCuDevi.ContainsKey(x) == true).Count() > 0)
                {
                    throw new Exception("已打开设备通道中的【通道名称定义】存在重复项，请修改");
                }


                if (dc.Children[0].Children[0].IsOpen)
                {
                    FireConfigMode.instance.DeFCuDevi.Add(dc.Children[0].Children[0].IICChannleDefintionValue, CreateCurChannle(_cd, dc.Children[0].Children[0]));
                }

               
            }
            catch (Exception EX)
            {
                throw EX;
            }

        }


        /// <summary>
        /// Bare device node for CT01A. SaveConfig takes no action for this type, so the node only
        /// lists the device.
        /// </summary>
        public DedevicChd CreateDevice_CT01B(CurdDevice _cd)
        {
            DedevicChd _tCT01B = new DedevicChd()
            {
                _cd = _cd,
                Name = string.Format("{0}:{1}", (HardwareTypes)_cd.CurDevice.DeviceInfo.DeviceType, _cd.CurDevice.DeviceString),
                NodeType = TreeNodeType.Device,
            };

            return _tCT01B;
        }



        /// <summary>
        /// 保存设备属性表里的属性值关系
        /// </summary>
        public void SaveConfig()
        {
            // Rebuilds DeFCuDevi from scratch: the map is emptied first, so a save that stops
            // early leaves only the devices handled before the failure. Each open device's node
            // goes to its SetDevice_ method. The VC01, VC02A, ValueCAN3 and ValueCAN4 cases then
            // hand the device to FireConfigMode.ChangeSetting.
            try
            {

                FireConfigMode.instance.DeFCuDevi.Clear();

                // Index 0 is the root node, so the walk starts at 1. Devices whose _cd is null or
                // whose OpenFlag is false are left untouched.
                for (int i = 1; i < Dedefault.Count(); i++)
                {
                    CurdDevice _cd = Dedefault[i]._cd;//object 设备驱动

                    if (_cd != null && _cd.CurDevice.OpenFlag == true)
                    {
                        string _nametosave = Dedefault[i].Name;

                        // The type is recovered from the node name rather than from _cd:
                        // "FIRE:<DeviceString>" splits to "FIRE", and Enum.Parse turns that back
                        // into HardwareTypes.FIRE. A first part that is neither a member name nor
                        // a number makes Enum.Parse throw, and the catch below handles it.
                        _nametosave = _nametosave.Split(new char[] { ':' })[0];


                        switch ((HardwareTypes)Enum.Parse(typeof(HardwareTypes), _nametosave))
                        {
                            // The virtual serial device is registered but is not passed to
                            // ChangeSetting.
                            case HardwareTypes.VIRTUALSERIAL_TWO_CH://2 串口虚拟通道
                                SetDevice_VS01(_cd, Dedefault[i]);
                                break;
                            case HardwareTypes.VCOMBOX_ONE_CH://2 VC01
                                SetDevice_VC01(_cd, Dedefault[i]);
                                // ChangeSetting runs only after SetDevice_ has returned, so a
                                // device whose names were rejected never reaches it.
                                FireConfigMode.instance.ChangeSetting(_cd);
                                break;

                            case HardwareTypes.VCOMBOX_TWO_CH://VC02A
                                SetDevice_VC02A(_cd, Dedefault[i]);
                                FireConfigMode.instance.ChangeSetting(_cd);
                                break;

                            case HardwareTypes.VALUECAN3://ValueCAN3
                                SetDevice_ValueCan3(_cd, Dedefault[i]);
                                FireConfigMode.instance.ChangeSetting(_cd);
                                break;

                            case HardwareTypes.VALUECAN4://ValueCAN4
                                SetDevice_ValueCan4(_cd, Dedefault[i]);
                                FireConfigMode.instance.ChangeSetting(_cd);
                                break;

                            case HardwareTypes.FIRE: //FireCAN
                                SetDevice_Fire(_cd, Dedefault[i]);

                                // FIRE devices reach ChangeSetting only when their node's isCHange
                                // flag is true. Otherwise the case ends once the channels are
                                // registered.
                                if (Dedefault[i].isCHange == false)
                                    break;

                                // After ChangeSetting the user is told that the FIRE device must
                                // be reconnected. The dialog's result is not read, so OK and
                                // Cancel lead on the same way.
                                FireConfigMode.instance.ChangeSetting(_cd);

                                //点击完成提示重新连接一次

                                FendarenMessageBox.Instance.Show(Newportwindow, "更新Fire设备参数需要重新连接", "确认框", MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);
                                break;
                            case HardwareTypes.CT01A:
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception from any SetDevice_ method or from Enum.Parse ends the loop and is
                // shown in a message box. It is not rethrown, so callers such as
                // SearchForDevieces_Func cannot tell a failed save from a good one.
                FendarenMessageBox.Instance.Show(Newportwindow, ex.Message, "确认框", MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);
            }
        }



        /// <summary>
        /// 创建设备通道
        /// </summary>
        public DefinitionCurChann CreateCurChannle(CurdDevice cd,DedevicChd dc)
        {
            // Builds the value stored under a channel name in DeFCuDevi: the device reference plus
            // the node's CAN and LIN network IDs and baud rates. A CAN node's LIN fields are
            // copied as the node holds them, and the other way round. The FD rate, termination and
            // open state are not copied.
            var _dc = new DefinitionCurChann()
            {
                _cd = cd,
                CurCanBaudRate = dc.CurCanBaudRate,
                CurCanNetWorkID= dc.CurCanNetWorkID,
                CurLinBaudRate= dc.CurLinBaudRate,
                CurLinNetWorkID= dc.CurLinNetWorkID,

            };
            return _dc;
        
        }



        /// <summary>
        /// 字符串是否有重复项
        /// </summary>
        /// <param name="strs"></param>
        /// <returns></returns>
        private bool hasRepeat(string[] strs)
        {
            // Compares each element with every earlier one and stops at the first match, so the
            // cost grows with the square of the length; callers pass at most ten names. Example:
            // {"CAN1","LIN1","CAN1"} checks i=1 against j=0, then at i=2 finds j=0 equal and
            // returns true. Arrays of length 0 or 1 return false. == compares ordinally and counts
            // two nulls as equal.
            for (int i = 1; i < strs.Length; i++)
            {
                for (int j = 0; j < i; j++)
                {
                    if (strs[j] == strs[i])
                    {
                        return true;
                    }
                }
            }
            return false;
        }




        /// <summary>
        /// 检查设备是否存活
        /// </summary>
        private void ThFendarenComStateFunc()
        {
            // Runs forever on the background thread. Every 300 ms it lists the serial port names,
            // copies the tree under its lock, and passes to OpenCloseDevice each open device whose
            // DeviceString appears in no port name. The checks run on the copy outside the lock,
            // so the UI thread waits only for the copy.
            while (true)
            {
                // The sleep comes first, so the first check happens 300 ms after construction.
                Thread.Sleep(300);

                // Port names are fetched once per pass, and every node in that pass is checked
                // against the same list.
                List<string> sl= SerialPort.GetPortNames().ToList();

                // The tree is walked as it stands at this moment; the UI thread changes it under
                // the same lock.
                List<DedevicChd> nodes;
                lock (Dedefault) nodes = Dedefault.ToList();
                foreach (var Edefault in nodes)
                {
                    // The root node is created without _cd, so this test skips it.
                    if (Edefault._cd != null)
                    {
                        string tmpthis = Edefault._cd.CurDevice.DeviceString;
                        // A port counts as present when any port name contains DeviceString as a
                        // substring. For example, DeviceString "COM3" is found in the list
                        // ["COM1","COM3"].
                        string tmpstring = sl.FirstOrDefault(x => x.Contains(tmpthis));

                        // Missing port: an open device is closed once; a closed one is left as it
                        // is.
                        if (tmpstring == null && Edefault._cd.CurDevice.OpenFlag)//未找到设备
                        {
                            // The node stays in the tree. Once its OpenFlag reads false, the
                            // option lists and SaveConfig skip it.
                            FireConfigMode.instance.OpenCloseDevice(Edefault._cd);
                        }
                    }
                    
                }
            }
        }
    }
}
