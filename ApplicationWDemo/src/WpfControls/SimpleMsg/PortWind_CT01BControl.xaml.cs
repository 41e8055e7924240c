/*
 * Hosts the settings screen for a CT01B device in one of three variants: plain, RS485 or LAN. The
 * constructor records the variant, binds the matching static model as DataContext, and gives it a
 * back-reference and the settings panel before running its read and init calls. Most handlers then
 * switch on that recorded type to reach the right model. They add or remove send-function items,
 * delete and renumber filter rows, and enforce row limits of 14 or 32. Some selection handlers
 * switch on DeviceConnectionWindow._deviceType instead. Because the model fields are static, a
 * newer control can take a model over, so the finalizer stops a model's threads only while that
 * model still points back to this instance.
 */
using ApplicationWDemo.ZENTABEX;
using ComBoxStyle.SelfAdaption;
using ExceptionRecords;
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using ComboBox = System.Windows.Controls.ComboBox;
using DataGrid = System.Windows.Controls.DataGrid;
using MessageBox = System.Windows.MessageBox;
using TextBox = System.Windows.Controls.TextBox;
using UserControl = System.Windows.Controls.UserControl;

namespace WpfControls.SimpleMsg
{
    /// <summary>
    /// PortWind_CT01BControl.xaml 的交互逻辑
    /// </summary>
    public partial class PortWind_CT01BControl : UserControl
    {
        /// <summary>
        /// Static, so every instance of this control shares it. The constructor does not create
        /// this model for the plain variant, so it must already hold one before that variant is
        /// constructed.
        /// </summary>
        public static CT01BModel ctm;
        /// <summary>
        /// Replaced with a new model each time an RS485 control is constructed, so the latest
        /// control owns it.
        /// </summary>
        public static CT01B_RS485Model ctrsm;
        /// <summary>
        /// Replaced with a new model each time a LAN control is constructed.
        /// </summary>
        public static CT01B_LANModel ctlanm;
        /// <summary>
        /// Starts as RS485, and the constructor overwrites it for each of the three known types.
        /// For any other type it stays RS485, so later handlers act on ctrsm.
        /// </summary>
        Common.HardwareTypes ThisDeviceType = Common.HardwareTypes.NEODEVICE_CAEACT01B_RS485;
        /// <summary>
        /// 初始化设备基础信息
        /// </summary>
        /// <param name="DeviceType">设备类型</param>
        /// <param name="NodeID">节点id,查错使用</param>
        public PortWind_CT01BControl(Common.HardwareTypes DeviceType, int NodeID = 0)
        {
            // Must run first, because DeviceSettingStackPanel, the filter grids and the write
            // buttons used below are created here.
            InitializeComponent();
            switch (DeviceType)
            {
                case Common.HardwareTypes.NEODEVICE_CAEACT01B:
                    ThisDeviceType = Common.HardwareTypes.NEODEVICE_CAEACT01B;
                    // The back-reference is what the finalizer compares against to decide whether
                    // this instance still owns the shared model.
                    ctm.pwid = this;
                    this.DataContext = ctm;
                    ctm.Spanel = DeviceSettingStackPanel;
                    ctm.InitReadDevice();
                    ctm.Init();
                    // The plain variant hides both filter grids. The RS485 and LAN branches show
                    // them.
                    FilterItemsSend.Visibility = Visibility.Hidden;
                    FilterItemsRec.Visibility = Visibility.Hidden;
                    break;
                case Common.HardwareTypes.NEODEVICE_CAEACT01B_RS485:
                    ThisDeviceType = Common.HardwareTypes.NEODEVICE_CAEACT01B_RS485;
                    // A fresh model replaces whatever an earlier control left in the static field.
                    // That earlier control's finalizer will then see a different pwid and leave
                    // this model's threads alone.
                    ctrsm = new CT01B_RS485Model();
                    ctrsm.pwid = this;
                    this.DataContext = ctrsm;
                    ctrsm.Spanel = DeviceSettingStackPanel;
                    ctrsm.DeviceTypevalue = "转RS485";
                    // Under C#'s default unchecked conversion, node ids above 255 wrap; for
                    // example, 300 becomes 44.
                    ctrsm._NodeID = (byte)NodeID;
                    // The RS485 model is read with true here. ComboBox_SelectionChanged makes the
                    // same call again when the receive list is empty.
                    ctrsm.InitReadDevice(true);
                    ctrsm.Init();
                    FilterItemsSend.Visibility = Visibility.Visible;
                    FilterItemsRec.Visibility = Visibility.Visible;
                    // In communication mode the set, send and read write buttons are disabled, so
                    // no write can be started from this screen.
                    if (ctrsm.IsCommunicationMode)
                    {
                        SetWriteButton.IsEnabled = false;
                        SendWriteButton.IsEnabled = false;
                        ReadWriteButton.IsEnabled = false;
                    }

                    break;
                case Common.HardwareTypes.NEODEVICE_CAEACT01B_LAN:
                    ThisDeviceType = Common.HardwareTypes.NEODEVICE_CAEACT01B_LAN;
                    ctlanm = new CT01B_LANModel();
                    ctlanm.pwid = this;
                    this.DataContext = ctlanm;
                    ctlanm.Spanel = DeviceSettingStackPanel;
                    ctlanm.DeviceTypevalue = "转以太网";
                    ctlanm.InitReadDevice();
                    ctlanm.Init();
                    FilterItemsSend.Visibility = Visibility.Visible;
                    FilterItemsRec.Visibility = Visibility.Visible;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 关闭线程
        /// </summary>
        ~PortWind_CT01BControl()
        {
            // Runs on the finalizer thread. It stops the threads of the model the static field
            // holds only while that model still belongs to this instance.
            switch (ThisDeviceType)
            {
                case Common.HardwareTypes.NEODEVICE_CAEACT01B:
                    // ReferenceEquals checks identity, so the threads are stopped only if no later
                    // control has claimed this static model.
                    if (object.ReferenceEquals(ctm.pwid, this)) ctm.ThreadAbout();
                    break;
                case Common.HardwareTypes.NEODEVICE_CAEACT01B_RS485:
                    if (object.ReferenceEquals(ctrsm.pwid, this)) ctrsm.ThreadAbout();
                    break;
                case Common.HardwareTypes.NEODEVICE_CAEACT01B_LAN:
                    if (object.ReferenceEquals(ctlanm.pwid, this)) ctlanm.ThreadAbout();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 初始化设备类型数据
        /// </summary>
        /// <param name="bo"></param>
        public void Init(bool bo)
        {
            if (bo)
            {
            }
            else
            {
            }

        }
        /// <summary>
        /// is Enable Check box catch modify value value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkEnable_Checked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// is not Enable Check box catch modify Value value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkUnEnable_Checked(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// 开启定时发送捕捉数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IsTimerSendCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (ctm.IsTimerSend)
            {
            }
            else
            {
            }

        }

        /// <summary>
        /// 过滤表格编辑完成后，结束编辑状态，保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FilterMes_Unloaded(object sender, RoutedEventArgs e)
        {
            // The sender is the filter grid being unloaded. Committing the row edit, with the grid
            // leaving edit mode, keeps a half-typed cell value from being dropped.
            DataGrid dataGridControl = (DataGrid)sender;
            dataGridControl.CommitEdit(DataGridEditingUnit.Row, true);
        }

        private void FilterMes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        /// <summary>
        /// 过滤器 list 改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FilterMes_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // A handler is attached to each loaded row. Right-clicking selects the row under the
            // pointer and focuses it before the context menu acts, so the delete entries work on
            // that row. Handled stops further processing of the click.
            e.Row.MouseRightButtonDown += (s, a) =>
            {
                a.Handled = true;
                (sender as DataGrid).SelectedIndex = (s as DataGridRow).GetIndex();
                (s as DataGridRow).Focus();
            };
            // Renumbers the send list each time a row loads, so Indexc always reads 1, 2, 3… in
            // list order.
            StrTestIndexSort();

            switch (ThisDeviceType)
            {
                case Common.HardwareTypes.NEODEVICE_CAEACT01B:
                    // The plain variant allows 14 rows, so a 15th row triggers the warning.
                    // BeginInvoke defers the dialog and the deletion until this row-loading
                    // handler has returned.
                    if (ctm.FilterItems.Count() > 14)
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MessageBox.Show("警告！已超出范围\n最大过滤ID只支持14个");
                            DataGridmenuDelete_Click(sender, new RoutedEventArgs());
                        }));
                    break;
                case Common.HardwareTypes.NEODEVICE_CAEACT01B_RS485:
                    // With 33 send rows, 33 > 32 triggers the warning. DataGridmenuDelete_Click
                    // then removes the rows currently selected in FilterItemsSend.
                    if (ctrsm.FilterItemsSend.Count() > 32)
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MessageBox.Show("警告！已超出范围\n最大过滤ID只支持32个");
                            DataGridmenuDelete_Click(sender, new RoutedEventArgs());
                        }));
                    break;
                case Common.HardwareTypes.NEODEVICE_CAEACT01B_LAN:
                    // The LAN variant uses the same 32-row limit on its send list.
                    if (ctlanm.FilterItemsSend.Count() > 32)
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MessageBox.Show("警告！已超出范围\n最大过滤ID只支持32个");
                            DataGridmenuDelete_Click(sender, new RoutedEventArgs());
                        }));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 过滤器选择 开启
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FilterState_Checked(object sender, RoutedEventArgs e)
        {
            switch (ThisDeviceType)
            {
                case Common.HardwareTypes.NEODEVICE_CAEACT01B:
                    break;
                case Common.HardwareTypes.NEODEVICE_CAEACT01B_RS485:
                    break;
                default:
                    break;

            }
        }

        /// <summary>
        /// 过滤器选择 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FilterState_UnChecked(object sender, RoutedEventArgs e)
        {


            switch (ThisDeviceType)
            {
                case Common.HardwareTypes.NEODEVICE_CAEACT01B:
                    break;
                case Common.HardwareTypes.NEODEVICE_CAEACT01B_RS485:
                    break;
                default:
                    break;

            }
        }

        private void ListBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        /// <summary>
        /// 系统发送列表 后方插入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuInsertAfter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each variant gets a new PortWind_CT01BControlc that carries only that variant's
                // model. It goes into the list through SendFuncItems.Add, and no selected position
                // is consulted.
                switch (ThisDeviceType)
                {
                    case Common.HardwareTypes.NEODEVICE_CAEACT01B:
                        PortWind_CT01BControlc pwc0 = new PortWind_CT01BControlc();
                        pwc0.ctm = ctm;
                        ctm.SendFuncItems.Add(pwc0);
                        break;
                    case Common.HardwareTypes.NEODEVICE_CAEACT01B_RS485:
                        PortWind_CT01BControlc pwc = new PortWind_CT01BControlc();
                        pwc.ctrsm = ctrsm;
                        ctrsm.SendFuncItems.Add(pwc);
                        break;
                    case Common.HardwareTypes.NEODEVICE_CAEACT01B_LAN:
                        PortWind_CT01BControlc pwb = new PortWind_CT01BControlc();
                        pwb.ctlanm = ctlanm;
                        ctlanm.SendFuncItems.Add(pwb);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Failures are recorded and not rethrown, so a failed insert leaves the list as it
                // was and the UI keeps running.
                ExceptionRecord.RecordException(ex);
            }
        }

        /// <summary>
        /// 系统发送列表 删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                switch (ThisDeviceType)
                {
                    case Common.HardwareTypes.NEODEVICE_CAEACT01B:
                        // The as-cast yields null when nothing is selected or the selection is
                        // another type. In that case nothing is removed.
                        PortWind_CT01BControlc pwc = ctm.SelSendFuncItem as PortWind_CT01BControlc;
                        if (pwc != null) ctm.SendFuncItems.Remove(pwc);
                        break;
                    case Common.HardwareTypes.NEODEVICE_CAEACT01B_RS485:
                        PortWind_CT01BControlc pwc2 = ctrsm.SelSendFuncItem as PortWind_CT01BControlc;
                        if (pwc2 != null) ctrsm.SendFuncItems.Remove(pwc2);
                        break;
                    case Common.HardwareTypes.NEODEVICE_CAEACT01B_LAN:
                        PortWind_CT01BControlc pwc3 = ctlanm.SelSendFuncItem as PortWind_CT01BControlc;
                        if (pwc3 != null) ctlanm.SendFuncItems.Remove(pwc3);
                        break;
                    default:
                        break;
                }

            }
            catch (Exception ex)
            {
                // As in the insert handler, exceptions are only recorded.
                ExceptionRecords.ExceptionRecord.RecordException(ex);
            }

        }

        /// <summary>
        /// 过滤器 list删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridmenuDelete_Click(object sender, RoutedEventArgs e)
        {
            switch (ThisDeviceType)
            {
                case Common.HardwareTypes.NEODEVICE_CAEACT01B:

                    break;
                case Common.HardwareTypes.NEODEVICE_CAEACT01B_RS485:
                    {
                        // The selected rows are copied into a separate list first. Removing them
                        // from the bound collection while still enumerating SelectedItems would
                        // change the selection during the loop.
                        var delItem = new System.Collections.Generic.List<FilterMsg2Class>();
                        foreach (var item in FilterItemsSend.SelectedItems)
                        {
                            if (item is FilterMsg2Class)
                            {
                                delItem.Add(item as FilterMsg2Class);
                            }
                        }

                        // After the removals, the remaining rows are renumbered from 1. For
                        // example, deleting the second of three rows leaves Indexc values 1 and 2.
                        delItem.ForEach(tm => ctrsm.FilterItemsSend.Remove(tm));
                        StrTestIndexSort();
                        break;
                    }
                case Common.HardwareTypes.NEODEVICE_CAEACT01B_LAN:
                    {
                        var delItem = new System.Collections.Generic.List<FilterMsg2Class>();
                        foreach (var item in FilterItemsSend.SelectedItems)
                        {
                            if (item is FilterMsg2Class)
                            {
                                delItem.Add(item as FilterMsg2Class);
                            }
                        }


                        delItem.ForEach(tm => ctlanm.FilterItemsSend.Remove(tm));
                        StrTestIndexSort();
                        break;
                    }
                default:
                    break;
            }

        }
        /// <summary>
        /// Receive-side counterpart of DataGridmenuDelete_Click. It reads the selection from
        /// FilterItemsRec and renumbers the receive list by passing false.
        /// </summary>
        private void DataGridmenuRecDelete_Click(object sender, RoutedEventArgs e)
        {

            switch (ThisDeviceType)
            {
                case Common.HardwareTypes.NEODEVICE_CAEACT01B:

                    break;
                case Common.HardwareTypes.NEODEVICE_CAEACT01B_RS485:
                    {
                        var delItem = new System.Collections.Generic.List<FilterMsg2Class>();
                        foreach (var item in FilterItemsRec.SelectedItems)
                        {
                            if (item is FilterMsg2Class)
                            {
                                delItem.Add(item as FilterMsg2Class);
                            }
                        }

                        // Removes each copied row from the RS485 receive list.
                        delItem.ForEach(tm => ctrsm.FilterItemsRec.Remove(tm));
                        StrTestIndexSort(false);
                        break;
                    }
                case Common.HardwareTypes.NEODEVICE_CAEACT01B_LAN:
                    {
                        var delItem = new System.Collections.Generic.List<FilterMsg2Class>();
                        foreach (var item in FilterItemsRec.SelectedItems)
                        {
                            if (item is FilterMsg2Class)
                            {
                                delItem.Add(item as FilterMsg2Class);
                            }
                        }

                        delItem.ForEach(tm =>ctlanm.FilterItemsRec.Remove(tm));
                        StrTestIndexSort(false);
                        break;
                    }
                default:
                    break;
            }

        }



        /// <summary>
        /// A new combo selection rebuilds the settings panel and reloads the device images for
        /// whichever model is active.
        /// </summary>
        private void ComboBox_Selected(object sender, SelectionChangedEventArgs e)
        {
            switch (ThisDeviceType)
            {
                case Common.HardwareTypes.NEODEVICE_CAEACT01B:
                    ctm.CreateSpanel(null);
                    ctm.LoadDeviceTypeImagesc();
                    break;
                case Common.HardwareTypes.NEODEVICE_CAEACT01B_RS485:
                    ctrsm.CreateSpanel(null);
                    ctrsm.LoadDeviceTypeImagesc();
                    break;
                case Common.HardwareTypes.NEODEVICE_CAEACT01B_LAN:
                    ctlanm.CreateSpanel(null);
                    ctlanm.LoadDeviceTypeImagesc();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 过滤器 list 序号排序
        /// </summary>   
        private void StrTestIndexSort(bool Issend = true)
        {
            // Assigns consecutive 1-based Indexc values in enumeration order. Issend chooses
            // between the send and receive lists for RS485 and LAN. The plain variant ignores the
            // flag and always numbers FilterItems.
            switch (ThisDeviceType)
            {
                case Common.HardwareTypes.NEODEVICE_CAEACT01B:
                    {
                        int i = 1;
                        foreach (var item in ctm.FilterItems)
                        {
                            item.Indexc = i;
                            i++;
                        }
                        break;
                    }
                case Common.HardwareTypes.NEODEVICE_CAEACT01B_RS485:
                    {
                        int i = 1;
                        if (Issend)
                        {
                            foreach (var item in ctrsm.FilterItemsSend)
                            {
                                item.Indexc = i;
                                i++;
                            }
                        }
                        else
                        {
                            foreach (var item in ctrsm.FilterItemsRec)
                            {
                                item.Indexc = i;
                                i++;
                            }
                        }
                        break;
                    }
                case Common.HardwareTypes.NEODEVICE_CAEACT01B_LAN:
                    {
                        int i = 1;
                        if (Issend)
                        {
                            foreach (var item in ctlanm.FilterItemsSend)
                            {
                                item.Indexc = i;
                                i++;
                            }
                        }
                        else
                        {
                            foreach (var item in ctlanm.FilterItemsRec)
                            {
                                item.Indexc = i;
                                i++;
                            }
                        }
                        break;
                    }
                default:
                    break;
            }

        }
        /// <summary>
        /// Click counter for the debug-panel gesture. Only Grid_MainTitle_MouseDown changes it, and
        /// its timers reset it.
        /// </summary>
        int i = 0;
        /// <summary>
        /// 打开调试界面按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_MainTitle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Every click increments the counter and starts its own 300 ms timer that resets the
            // counter to 0. The panel therefore opens only if the third click lands before the
            // earliest pending timer fires. For example, clicks at 0, 100 and 250 ms reach 3 and
            // open it. Clicks at 0, 200 and 350 ms do not, because the first timer resets the
            // counter at 300 ms and the third click counts as 1.
            try
            {
                i++;
                DispatcherTimer timer = new DispatcherTimer();
                timer.Interval = new TimeSpan(0, 0, 0, 0, 300);
                timer.Tick += (s, e1) =>
                {
                    timer.IsEnabled = false;
                    i = 0;
                };
                timer.IsEnabled = true;
                // Reaching a multiple of 3 stops the current timer and resets the count, so the
                // next gesture again needs three clicks.
                if (i % 3 == 0)
                {
                    timer.IsEnabled = false;
                    i = 0;

                    switch (ThisDeviceType)
                    {
                        case Common.HardwareTypes.NEODEVICE_CAEACT01B:
                            // Only ever set to Visible here. Nothing in this control hides the
                            // debug area again.
                            ctm.IsDebugVisibility = Visibility.Visible;
                            break;
                        case Common.HardwareTypes.NEODEVICE_CAEACT01B_RS485:
                            ctrsm.IsDebugVisibility = Visibility.Visible;
                            break;
                        case Common.HardwareTypes.NEODEVICE_CAEACT01B_LAN:
                            ctlanm.IsDebugVisibility = Visibility.Visible;
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionRecords.ExceptionRecord.RecordException(ex);
            }

        }
        private void TabItemsWinds1_SelectionChanging(object sender, MouseButtonEventArgs e)
        {
            // Clicks on the tab strip feed the same counter, so title and tab clicks count
            // together toward the three.
            Grid_MainTitle_MouseDown(sender, e);
        }
        private void FilterMes2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Chooses the model from DeviceConnectionWindow._deviceType rather than
            // ThisDeviceType, so it follows the globally selected device type. It reruns
            // RepeatedComparison on the send list on every selection change.
            switch (DeviceConnectionWindow._deviceType)
            {
                case Common.HardwareTypes.NEODEVICE_CAEACT01B:
                    break;
                case Common.HardwareTypes.NEODEVICE_CAEACT01B_RS485:
                    ctrsm.RepeatedComparison(ctrsm.FilterItemsSend);
                    break;
                case Common.HardwareTypes.NEODEVICE_CAEACT01B_LAN:
                    ctlanm.RepeatedComparison(ctlanm.FilterItemsSend);
                    break;
                default:
                    break;
            }
        }
        private void FilterItemsSend_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same behavior as FilterMes2_SelectionChanged, for the send grid.
            switch (DeviceConnectionWindow._deviceType)
            {
                case Common.HardwareTypes.NEODEVICE_CAEACT01B:
                    break;
                case Common.HardwareTypes.NEODEVICE_CAEACT01B_RS485:
                    ctrsm.RepeatedComparison(ctrsm.FilterItemsSend);
                    break;
                case Common.HardwareTypes.NEODEVICE_CAEACT01B_LAN:
                    ctlanm.RepeatedComparison(ctlanm.FilterItemsSend);
                    break;
                default:
                    break;
            }
        }




        private void FilterMes2_LoadingRow(object sender, DataGridRowEventArgs e)
        {

            // Blocks the UI thread for about one millisecond for each row this grid loads.
            Thread.Sleep(1);
        }



        /// <summary>
        /// Acts on ctrsm whatever ThisDeviceType holds. Any exception is recorded and its message
        /// shown in a dialog.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // FilterItems2 is expected to point at the list of the side being left. Each
                // branch first stores it back into that side's field, then points FilterItems2 at
                // the side being shown. For example, when switching from send to receive,
                // FilterItemsSend receives the old FilterItems2 and FilterItems2 becomes the
                // receive list. Reversing the two assignments would lose the edited list.
                switch (ctrsm.IDTypevalue)
                {
                    case "发送":
                        FilterItemsSend.Visibility = Visibility.Visible;
                        FilterItemsRec.Visibility = Visibility.Hidden;

                        // The visible grid is editable only while IsFilterState is true.
                        FilterItemsSend.IsEnabled = ctrsm.IsFilterState;
                        ctrsm.FilterItemsRec = ctrsm.FilterItems2;
                        ctrsm.FilterItems2 = ctrsm.FilterItemsSend;
                        break;
                    case "接收":
                        FilterItemsRec.Visibility = Visibility.Visible;
                        FilterItemsSend.Visibility = Visibility.Hidden;

                        FilterItemsRec.IsEnabled = ctrsm.IsFilterState;
                        // An empty receive list is re-read from the device before it becomes the
                        // current list.
                        if (ctrsm.FilterItemsRec.Count() == 0)
                        {
                            ctrsm.InitReadDevice(true);
                        }
                        ctrsm.FilterItemsSend = ctrsm.FilterItems2;
                        ctrsm.FilterItems2 = ctrsm.FilterItemsRec;
                        break;
                    default:
                        break;
                }


            }
            catch (Exception ex)
            {
                ExceptionRecords.ExceptionRecord.RecordException(ex);
                MessageBox.Show(ex.Message);
            }
        }
        private void FilterMesReceive_LoadingRow(object sender, DataGridRowEventArgs e)
        {

        }

        private void FilterMesReceive_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Receive-list counterpart of FilterItemsSend_SelectionChanged, also keyed on
            // DeviceConnectionWindow._deviceType.
            switch (DeviceConnectionWindow._deviceType)
            {
                case Common.HardwareTypes.NEODEVICE_CAEACT01B:
                    break;
                case Common.HardwareTypes.NEODEVICE_CAEACT01B_RS485:
                    ctrsm.RepeatedComparison(ctrsm.FilterItemsRec);
                    break;
                case Common.HardwareTypes.NEODEVICE_CAEACT01B_LAN:
                    ctlanm.RepeatedComparison(ctlanm.FilterItemsRec);
                    break;
                default:
                    break;
            }
        }

        private void FilterMesReceive_Unloaded(object sender, RoutedEventArgs e)
        {

        }

        private void FilterMesReceive2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void FilterMesReceive2_LoadingRow(object sender, DataGridRowEventArgs e)
        {

        }

        private void FilterMesReceive2_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void TabItemsPicture_SelectionChanging(object sender, MouseButtonEventArgs e)
        {

        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
        }

        private void FilterItemsRec_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same receive-list comparison as FilterMesReceive_SelectionChanged.
            switch (DeviceConnectionWindow._deviceType)
            {
                case Common.HardwareTypes.NEODEVICE_CAEACT01B:
                    break;
                case Common.HardwareTypes.NEODEVICE_CAEACT01B_RS485:
                    ctrsm.RepeatedComparison(ctrsm.FilterItemsRec);
                    break;
                case Common.HardwareTypes.NEODEVICE_CAEACT01B_LAN:
                    ctlanm.RepeatedComparison(ctlanm.FilterItemsRec);
                    break;
                default:
                    break;
            }
        }



        private void FilterMesRec_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Same right-click selection behavior as in the send grid, attached to each receive
            // row.
            e.Row.MouseRightButtonDown += (s, a) =>
            {
                a.Handled = true;
                (sender as DataGrid).SelectedIndex = (s as DataGridRow).GetIndex();
                (s as DataGridRow).Focus();
            };
            // Renumbers the receive list from 1 each time a row loads.
            StrTestIndexSort(false);

            switch (ThisDeviceType)
            {
                case Common.HardwareTypes.NEODEVICE_CAEACT01B:
                    // For the plain variant the 14-row check uses FilterItems and calls the
                    // send-side delete handler.
                    if (ctm.FilterItems.Count() > 14)
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MessageBox.Show("警告！已超出范围\n最大过滤ID只支持14个");
                            DataGridmenuDelete_Click(sender, new RoutedEventArgs());
                        }));
                    break;
                case Common.HardwareTypes.NEODEVICE_CAEACT01B_RS485:
                    // With 33 receive rows the RS485 limit of 32 is exceeded. The selected receive
                    // rows are then removed through DataGridmenuRecDelete_Click after this handler
                    // returns.
                    if (ctrsm.FilterItemsRec.Count() > 32)
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MessageBox.Show("警告！已超出范围\n最大过滤ID只支持32个");
                            DataGridmenuRecDelete_Click(sender, new RoutedEventArgs());
                        }));
                    break;
                default:
                    break;
            }
        }
    }

}
