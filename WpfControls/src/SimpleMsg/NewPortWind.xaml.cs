/*
 * Shows a device-and-channel tree and a content panel, TableGridContent, whose control follows the
 * tree node that raises an edit event. The constructor hooks the tree's routed edit event, binds
 * the shared view-model singleton and records this window in two static fields. Port_TestCaseEdit
 * branches on the node type. A device Title node opens or closes hardware through FireConfigMode
 * and asks the view model to build or drop channel nodes. A channel Page node gets a settings
 * control chosen by device type and page name. Any other node empties the panel. The view model,
 * FireConfigMode and the static fields are state shared beyond one window instance.
 */
using ExceptionRecords;
using WelreTia;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WpfClassLibrary.DataModel;
using WpfControls.Themes;
using HardwareTypes = WelreTia.EnumDefine.HardwareTypes;

namespace WpfControls.SimpleMsg
{
    /// <summary>
    /// NewPortWind.xaml 的交互逻辑
    /// </summary>
    public partial class NewPortWind : Window
    {
        /// <summary>
        /// Static window state: set when a window is constructed and reset by the close button.
        /// </summary>
        public static bool IsWindow = false;
        /// <summary>
        /// Static reference to the window that last ran init. It is set back to null only by the
        /// close button handler, so closing the window any other way leaves it pointing at a closed
        /// window.
        /// </summary>
        public static Window IsHwnd=null;
        /// <summary>
        /// The calls run in a fixed order: build the XAML, hook the tree, bind the singleton, fill
        /// the tree, then raise IsWindow last, once the window is fully set up.
        /// </summary>
        public NewPortWind()
        {
            // Creates the named elements PortTreeloOc and TableGridContent, so every later line in
            // the constructor depends on this call running first.
            InitializeComponent();
            // The handler is attached on the tree control itself, so an edit event raised by any
            // nested tree item bubbles up to Port_TestCaseEdit.
            PortTreeloOc.AddHandler(PortWind_TreeControl.TestCaseEditRoutedEvent, new EventHandler<PortDeEditRoutedEventArgs>(Port_TestCaseEdit));
            // The view model is a shared singleton. Each new window replaces its Newportwindow
            // reference and binds to the same tree data.
            DataContext = NewPortWindViewMode.instance;
            NewPortWindViewMode.instance.Newportwindow = this;
            // Runs after the singleton holds this window, so the tree is filled from the same view
            // model the window is bound to.
            init();
            IsWindow = true;
        }
        /// <summary>
        /// Public and repeatable: a later call shows the view model's current Dedefault collection
        /// in the tree and again registers this window as IsHwnd.
        /// </summary>
        public void init()
        {
            // The tree gets the collection object directly, not through a binding. If the view
            // model replaces Dedefault, the tree shows the new collection only after init runs
            // again.
            PortTreeloOc.ItemsSourceData = NewPortWindViewMode.instance.Dedefault;
            IsHwnd = this;
        }
        // 窗口拖动
        private void DragWindow(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws when the left mouse button is no longer pressed; such an exception
            // is recorded and the drag is skipped.
            try
            {
                DragMove();
            }
            catch (Exception ex)
            {
                // The exception is passed to ExceptionRecord.RecordException and not rethrown, so
                // a failed drag leaves the window where it was.
                ExceptionRecord.RecordException(ex);
            }
        }
        // 最小化窗口
        private void Min_Click(object sender, RoutedEventArgs e)
        {
            // Minimising keeps the window alive, so IsWindow and IsHwnd stay set while it is
            // minimised.
            WindowState = WindowState.Minimized;
        }
        private void Max_Click(object sender, RoutedEventArgs e)
        {
        }
        // 关闭窗口
        private void Shutdown_Click(object sender, RoutedEventArgs e)
        {
            // Flags are reset before Close so the static state no longer points at this window.
            IsWindow = false;
            IsHwnd = null;
            // Close runs after the statics are reset, so IsWindow is already false while the
            // window is closing.
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Tree edit handler. A Title node toggles its device open or closed, a Page node shows the
        /// settings panel for that channel, and any other node clears the panel.
        /// </summary>
        private void Port_TestCaseEdit(object sender, PortDeEditRoutedEventArgs e)
        {
            // One try covers every branch, so failures from opening devices, from Enum.Parse, from
            // node navigation or from building controls all end in the message box below.
            try
            {
                // NodeType picks one of three paths: Title works on a device, Page works on one
                // channel, and Chapter or any other type just empties the panel.
                switch (e.CaseDetail.NodeType)
                {
                    case TreeNodeType.Title:
                        {
                            // A Title node without a device object is ignored.
                            if (e.CaseDetail._cd != null)
                            {
                                // Only the device types listed below do anything. For any other
                                // type the default case leaves the device, the tree and the panel
                                // unchanged.
                                switch (e.CaseDetail._cd.CurDevice.DeviceType)
                                {
                                    case HardwareTypes.VCAN2:
                                        // OpenCloseDevice toggles the device. IsOpen is then read
                                        // back from OpenFlag, so the branch below follows the
                                        // state the device reports, not the state that was
                                        // requested.
                                        FireConfigMode.instance.OpenCloseDevice(e.CaseDetail._cd);
                                        e.CaseDetail.IsOpen = e.CaseDetail._cd.CurDevice.OpenFlag;
                                        // True only when the device reports itself open after the
                                        // toggle. A failed open therefore takes the disconnect
                                        // branch and shows the disconnect toast.
                                        if (e.CaseDetail.IsOpen)
                                        {
                                            ToastBox.Instance.Show1("打开成功", this, Brushes.White, 300, 22, 1.2);
                                            // Passes the Title node itself, so the view model can
                                            // build the channel nodes under it that the Page
                                            // branch later uses.
                                            NewPortWindViewMode.instance.CreateOpenDeveice_VC01(e.CaseDetail);
                                            // The version control is built from the device object,
                                            // not from the tree node, so it shows the current
                                            // state of that device.
                                            PortWind_FENDARENVersionControl _FENDARENVersionCtrl = new PortWind_FENDARENVersionControl(e.CaseDetail._cd.CurDevice);
                                            // The panel holds one control at a time, so it is
                                            // cleared before the version view is added.
                                            TableGridContent.Children.Clear();
                                            TableGridContent.Children.Add(_FENDARENVersionCtrl);
                                        }
                                        else
                                        {
                                            // Closing drops the channel nodes built on open, so
                                            // the next open builds them again.
                                            e.CaseDetail.Children.Clear();
                                            ToastBox.Instance.Show1("断开连接", this, Brushes.White, 300, 22, 1.2);
                                        }
                                        // Closing does not clear TableGridContent, so whatever
                                        // control was showing stays on screen after the device is
                                        // closed.
                                        break;
                                    // Follows the same steps as VCAN2. The only difference is that
                                    // the view model builds the channel nodes with
                                    // CreateOpenDeveice_VC02A.
                                    case HardwareTypes.VCAN2B:
                                        FireConfigMode.instance.OpenCloseDevice(e.CaseDetail._cd);
                                        e.CaseDetail.IsOpen = e.CaseDetail._cd.CurDevice.OpenFlag;
                                        if (e.CaseDetail.IsOpen)
                                        {
                                            ToastBox.Instance.Show1("打开成功", this, Brushes.White, 300, 22, 1.2);
                                            NewPortWindViewMode.instance.CreateOpenDeveice_VC02A(e.CaseDetail);
                                            PortWind_FENDARENVersionControl _FENDARENVersionCtrl = new PortWind_FENDARENVersionControl(e.CaseDetail._cd.CurDevice);
                                            TableGridContent.Children.Clear();
                                            TableGridContent.Children.Add(_FENDARENVersionCtrl);
                                        }
                                        else
                                        {
                                            e.CaseDetail.Children.Clear();
                                            ToastBox.Instance.Show1("断开连接", this, Brushes.White, 300, 22, 1.2);
                                        }
                                        break;
                                    // These three types share one open path. ValueCAN2 builds no
                                    // child nodes here, and none of the three shows a version
                                    // panel.
                                    case HardwareTypes.ValueCAN2:
                                    case HardwareTypes.ValueCAN3:
                                    case HardwareTypes.ValueCAN4B:
                                        FireConfigMode.instance.OpenCloseDevice(e.CaseDetail._cd);
                                        e.CaseDetail.IsOpen = e.CaseDetail._cd.CurDevice.OpenFlag;
                                        if (e.CaseDetail.IsOpen)
                                        {
                                            ToastBox.Instance.Show1("打开成功", this, Brushes.White, 300, 22, 1.2);
                                            // The type is checked again inside the shared case to
                                            // pick a child builder. ValueCAN2 matches neither
                                            // test, so its Title node gets no child nodes.
                                            if (e.CaseDetail._cd.CurDevice.DeviceType== HardwareTypes.ValueCAN3)
                                            {
                                                NewPortWindViewMode.instance.CreateOpenDeveice_ValueCan3(e.CaseDetail);
                                            }
                                            else if (e.CaseDetail._cd.CurDevice.DeviceType == HardwareTypes.ValueCAN4B)
                                            {
                                                NewPortWindViewMode.instance.CreateOpenDeveice_ValueCan4(e.CaseDetail);
                                            }
                                        }
                                        else
                                        {
                                            e.CaseDetail.Children.Clear();
                                            ToastBox.Instance.Show1("断开连接", this, Brushes.White, 300, 22, 1.2);
                                        }
                                        break;
                                    // On open, Fire3 builds channel nodes but never touches
                                    // TableGridContent, so the panel keeps whatever it showed
                                    // before.
                                    case HardwareTypes.Fire3:
                                        FireConfigMode.instance.OpenCloseDevice(e.CaseDetail._cd);
                                        e.CaseDetail.IsOpen = e.CaseDetail._cd.CurDevice.OpenFlag;
                                        if (e.CaseDetail.IsOpen)
                                        {
                                            ToastBox.Instance.Show1("打开成功", this, Brushes.White, 300, 22, 1.2);
                                            // Fire3 nodes are built by their own view-model
                                            // method. Their Page names are handled in the Fire3
                                            // case further down.
                                            NewPortWindViewMode.instance.CreateOpenDeveice_Fire(e.CaseDetail);
                                        }
                                        else
                                        {
                                            e.CaseDetail.Children.Clear();
                                            ToastBox.Instance.Show1("断开连接", this, Brushes.White, 300, 22, 1.2);
                                        }
                                        break;
                                    // Same steps as VCAN2, except that CreateOpenDeveice_VS01
                                    // builds the nodes. The Page branch only handles the IIC1 page
                                    // for this device.
                                    case HardwareTypes.USBTOUCH4_PCHOST:
                                        FireConfigMode.instance.OpenCloseDevice(e.CaseDetail._cd);
                                        e.CaseDetail.IsOpen = e.CaseDetail._cd.CurDevice.OpenFlag;
                                        if (e.CaseDetail.IsOpen)
                                        {
                                            ToastBox.Instance.Show1("打开成功", this, Brushes.White, 300, 22, 1.2);
                                            NewPortWindViewMode.instance.CreateOpenDeveice_VS01(e.CaseDetail);
                                            PortWind_FENDARENVersionControl _FENDARENVersionCtrl = new PortWind_FENDARENVersionControl(e.CaseDetail._cd.CurDevice);
                                            TableGridContent.Children.Clear();
                                            TableGridContent.Children.Add(_FENDARENVersionCtrl);
                                        }
                                        else
                                        {
                                            e.CaseDetail.Children.Clear();
                                            ToastBox.Instance.Show1("断开连接", this, Brushes.White, 300, 22, 1.2);
                                        }
                                        break;
                                    // CT01B builds no child nodes. Its panel is built straight
                                    // from the device object.
                                    case HardwareTypes.CT01B:
                                        FireConfigMode.instance.OpenCloseDevice(e.CaseDetail._cd);
                                        e.CaseDetail.IsOpen = e.CaseDetail._cd.CurDevice.OpenFlag;
                                        if (e.CaseDetail.IsOpen)
                                        {
                                            ToastBox.Instance.Show1("打开成功", this, Brushes.White, 300, 22, 1.2);
                                            // The CT01B control receives the device object, which
                                            // makes it the only panel here that is built without
                                            // any tree node data.
                                            PortWind_CT01BControl _CT01BCtrl = new PortWind_CT01BControl(e.CaseDetail._cd.CurDevice);
                                            TableGridContent.Children.Clear();
                                            TableGridContent.Children.Add(_CT01BCtrl);
                                        }
                                        else
                                        {
                                            // CT01B builds no child nodes, so clearing them on
                                            // close normally has nothing to remove. It keeps the
                                            // close path the same as for the other devices.
                                            e.CaseDetail.Children.Clear();
                                            ToastBox.Instance.Show1("断开连接", this, Brushes.White, 300, 22, 1.2);
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        break;
                    // Reached when a channel node is edited. The panel it shows depends on both
                    // the parent device's type and this node's Name.
                    case TreeNodeType.Page:
                        {
                            // Cleared first, so a page name or device type that matches no case
                            // leaves the panel empty.
                            TableGridContent.Children.Clear();
                            // A Page node is expected two levels below its device Title node. The
                            // device type is the text of that node's Name before the first ':',
                            // and it must match a HardwareTypes name exactly. Example: "Fire3:1"
                            // parses as Fire3. Any other text makes Enum.Parse throw, and the
                            // catch below shows the message.
                            string Title = e.CaseDetail.Parent.Parent.Name;
                            // Marks the device node as changed whenever one of its channel pages
                            // is shown.
                            e.CaseDetail.Parent.Parent.isCHange = true;
                            // A name without ':' is used whole. For example, "VCAN2B" parses as
                            // VCAN2B and "VCAN2B:2" also parses as VCAN2B.
                            Title = Title.Split(':')[0];
                            // Device types without a case below, such as CT01B, fall to default,
                            // and the panel stays empty after the clear above.
                            switch ((HardwareTypes)Enum.Parse(typeof(HardwareTypes), Title))
                            {
                                case HardwareTypes.VCAN2:
                                    // Page names are matched as exact, case-sensitive strings. A
                                    // channel name the view model spells differently, such as
                                    // "can1", shows no panel.
                                    switch (e.CaseDetail.Name)
                                    {
                                        case "CAN1":
                                        case "CAN2":
                                            {
                                                bool _8Type = false;
                                                // A NumberOfClients of exactly 3 sets the _8Type
                                                // flag for the CAN panel; any other count leaves it
                                                // false.
                                                if (e.CaseDetail._cd.CurDevice.DeviceInfo.NumberOfClients == 3)
                                                {
                                                    _8Type = true;
                                                }
                                                // The control is created without arguments. All of
                                                // its data comes later through DataContext and Init.
                                                PortWind_VC01CANControl _FENDARENVersionCtrl = new PortWind_VC01CANControl();
                                                // The shared list is assigned before DataContext and
                                                // Init. If the node is open, it therefore already
                                                // holds a default selection when the control binds.
                                                e.CaseDetail.CanChannleDefintionItem = NewPortWindViewMode.instance.CanChannleDefintionItem;
                                                _FENDARENVersionCtrl.DataContext = e.CaseDetail;
                                                // Init gets the node's open state and the _8Type
                                                // flag. A page whose device is closed still gets its
                                                // panel, with IsOpen false.
                                                _FENDARENVersionCtrl.Init(e.CaseDetail.IsOpen, _8Type);
                                                // Added after DataContext and Init, so the control
                                                // is already bound and set up when it joins the
                                                // visual tree.
                                                TableGridContent.Children.Add(_FENDARENVersionCtrl);
                                            }
                                            break;
                                        case "LIN1":
                                        case "LIN2":
                                            {
                                                PortWind_VC01LINControl _FENDARENVersionCtrl2 = new PortWind_VC01LINControl();
                                                // Same pattern as the CAN pages: the view model's
                                                // shared LIN definition list is copied into the node
                                                // before binding.
                                                e.CaseDetail.LinChannleDefintionItem = NewPortWindViewMode.instance.LinChannleDefintionItem;
                                                _FENDARENVersionCtrl2.DataContext = e.CaseDetail;
                                                // The LIN control's Init takes only the open state
                                                // and has no _8Type argument.
                                                _FENDARENVersionCtrl2.Init(e.CaseDetail.IsOpen);
                                                TableGridContent.Children.Add(_FENDARENVersionCtrl2);
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // VCAN2B accepts five CAN pages and four LIN pages. Its CAN pages
                                // use the VC02A control, while its LIN pages reuse the VCAN2 LIN
                                // control.
                                case HardwareTypes.VCAN2B:
                                    switch (e.CaseDetail.Name)
                                    {
                                        case "CAN1":
                                        case "CAN2":
                                        case "CAN3":
                                        case "CAN4":
                                        case "CAN5":
                                            { 
                                                // CAN1 to CAN4 pass _8Type true; only CAN5 passes
                                                // false.
                                                bool _8Type = true;
                                                // For example, page "CAN3" keeps _8Type true, while
                                                // "CAN5" changes it to false before Init.
                                                if (e.CaseDetail.Name=="CAN5")
                                                {
                                                    _8Type = false;
                                                }
                                                PortWind_VC02ACANControl _FENDARENVersionCtrl = new PortWind_VC02ACANControl();
                                                e.CaseDetail.CanChannleDefintionItem = NewPortWindViewMode.instance.CanChannleDefintionItem;
                                                _FENDARENVersionCtrl.DataContext = e.CaseDetail;
                                                _FENDARENVersionCtrl.Init(e.CaseDetail.IsOpen, _8Type);
                                                TableGridContent.Children.Add(_FENDARENVersionCtrl);
                                            }
                                            break;
                                        case "LIN1":
                                        case "LIN2":
                                        case "LIN3":
                                        case "LIN4":
                                            {
                                                // This is the same LIN control type as in the VCAN2
                                                // case, so both devices share one LIN settings view.
                                                PortWind_VC01LINControl _FENDARENVersionCtrl2 = new PortWind_VC01LINControl();
                                                e.CaseDetail.LinChannleDefintionItem = NewPortWindViewMode.instance.LinChannleDefintionItem;
                                                _FENDARENVersionCtrl2.DataContext = e.CaseDetail;
                                                _FENDARENVersionCtrl2.Init(e.CaseDetail.IsOpen);
                                                TableGridContent.Children.Add(_FENDARENVersionCtrl2);
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // ValueCAN4B shows the same CAN panel for every page name,
                                // whatever the channel is called.
                                case HardwareTypes.ValueCAN4B:
                                    {
                                        // This control takes no page-specific argument, so every
                                        // ValueCAN4B channel page looks the same apart from the
                                        // node it is bound to.
                                        PortWind_ValueCanCAN4Control _FENDARENVersionCtrl2 = new PortWind_ValueCanCAN4Control();
                                        e.CaseDetail.CanChannleDefintionItem = NewPortWindViewMode.instance.CanChannleDefintionItem;
                                        _FENDARENVersionCtrl2.DataContext = e.CaseDetail;
                                        // Init gets only the open state. Channel details reach the
                                        // control only through the bound node.
                                        _FENDARENVersionCtrl2.Init(e.CaseDetail.IsOpen);
                                        TableGridContent.Children.Add(_FENDARENVersionCtrl2);
                                    }
                                    break;
                                // Only the page named IIC1 is handled. Any other page name under
                                // this device leaves the panel empty.
                                case HardwareTypes.USBTOUCH4_PCHOST:
                                    switch (e.CaseDetail.Name)
                                    {
                                        case "IIC1":
                                            {
                                                // The IIC page copies the touch chip and acquisition
                                                // type from the global SpySetting into the node
                                                // before binding. This control gets no Init call.
                                                PortWind_VS01IICControl _FENDARENVersionCtrl = new PortWind_VS01IICControl(e.CaseDetail._cd.CurDevice);
                                                // The IIC definition list and the two touch values
                                                // are written into the node before DataContext, so
                                                // the control sees them as soon as it binds.
                                                e.CaseDetail.IICChannleDefintionItem = NewPortWindViewMode.instance.IICChannleDefintionItem;
                                                e.CaseDetail.TouchChipType = FireConfigMode.instance.SpySetting.TouchChip;
                                                e.CaseDetail.TouchAcquireType = FireConfigMode.instance.SpySetting.TouchAcquireType;
                                                _FENDARENVersionCtrl.DataContext = e.CaseDetail;
                                                TableGridContent.Children.Add(_FENDARENVersionCtrl);
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // ValueCAN2 and ValueCAN3 share one CAN control and one list of
                                // page names.
                                case HardwareTypes.ValueCAN2:
                                case HardwareTypes.ValueCAN3:
                                    switch (e.CaseDetail.Name)
                                    {
                                        // Page names not listed here show nothing.
                                        case "HSCAN":
                                        case "HSCAN2":
                                        case "MSCAN":
                                            { 
                                                // This control is created without arguments and gets
                                                // the device's data only through the bound node.
                                                PortWind_ValueCanCANControl _FENDARENVersionCtrl2 = new PortWind_ValueCanCANControl();
                                                e.CaseDetail.CanChannleDefintionItem = NewPortWindViewMode.instance.CanChannleDefintionItem;
                                                _FENDARENVersionCtrl2.DataContext = e.CaseDetail;
                                                _FENDARENVersionCtrl2.Init(e.CaseDetail.IsOpen);
                                                TableGridContent.Children.Add(_FENDARENVersionCtrl2);
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // Fire3 maps six CAN page names to its CAN control and LIN1 to
                                // LIN4 to its own LIN control.
                                case HardwareTypes.Fire3:
                                    switch (e.CaseDetail.Name)
                                    {
                                        case "HSCAN":    
                                        case "MSCAN":    
                                        case "HSCAN2":
                                        case "HSCAN3":
                                        case "LSFTCAN":
                                        case "SWCAN":
                                            {
                                                // As with the other CAN pages, the shared CAN
                                                // definition list is copied into the node before the
                                                // control is bound.
                                                PortWind_FireCANControl _FENDARENVersionCtrl = new PortWind_FireCANControl();
                                                e.CaseDetail.CanChannleDefintionItem = NewPortWindViewMode.instance.CanChannleDefintionItem;
                                                _FENDARENVersionCtrl.DataContext = e.CaseDetail;
                                                _FENDARENVersionCtrl.Init(e.CaseDetail.IsOpen);
                                                TableGridContent.Children.Add(_FENDARENVersionCtrl);
                                            }
                                            break;
                                        case "LIN1":
                                        case "LIN2":
                                        case "LIN3":
                                        case "LIN4":
                                            {
                                                // Fire3 LIN pages use a Fire-specific LIN control,
                                                // not the VC01 LIN control that VCAN2 and VCAN2B
                                                // share.
                                                PortWind_FireLINControl _FENDARENVersionCtrl2 = new PortWind_FireLINControl();
                                                e.CaseDetail.LinChannleDefintionItem = NewPortWindViewMode.instance.LinChannleDefintionItem;
                                                _FENDARENVersionCtrl2.DataContext = e.CaseDetail;
                                                _FENDARENVersionCtrl2.Init(e.CaseDetail.IsOpen);
                                                TableGridContent.Children.Add(_FENDARENVersionCtrl2);
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // Any parsed device type without a case lands here and shows
                                // nothing, because the panel was cleared earlier.
                                default:
                                    
                                    break;
                            }
                        }
                        break;
                    // Chapter nodes and any node type not handled above only empty the panel. They
                    // do not touch devices or tree children.
                    case TreeNodeType.Chapter:
                    default:
                        TableGridContent.Children.Clear();

                        break;
                }
            }
            catch (Exception ex)
            {
                // Any failure in the handler is shown as a message box instead of propagating. The
                // OK/Cancel choice is not read.
                FendarenMessageBox.Instance.Show(this, ex.Message, "确认框", MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Unlike the Title branch, this does not go through FireConfigMode here. Closing devices
        /// and updating the tree is left to the view model's Disconnent_Func.
        /// </summary>
        private void DisconnentButton_Click(object sender, RoutedEventArgs e)
        {
            // Runs before the panel is cleared. If it throws, the exception is not caught in this
            // handler and the panel keeps its content.
            NewPortWindViewMode.instance.Disconnent_Func();
            // Cleared after the view model disconnects, so no channel panel stays on screen.
            TableGridContent.Children.Clear();
        }
    }
}
