/*
 * A paged view that lists CAN database messages or LIN description messages, and ties their
 * received frames and the selected network to the current device. Assigning either file handle
 * removes the other bus's two pages, binds the transmit and receive lists, and registers each
 * receive message by ID in the static BitsRx.s_rxMsgDic. UpdateRxMessage is attached to the
 * device's receive event and copies frame bytes into those registered entries. MessageNet is the
 * shared network choice: the combo boxes write it, its callback syncs the visible combo box and
 * can push slave headers to the device, and EnabledLinNetList re-validates it. The remaining
 * handlers page the list box, jump to search hits, and start or stop the 0x3C sleep stress and
 * schedule sending, which exclude each other.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using FendarenCommon;
using ObneVan;
using EnumDefine = ObneVan.EnumDefine;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System.Threading;
using DbcFileHandle = WpfClassLibrary.DataModel.OldDbcFileHandle;
using LdfFileHandle = WelreTia.LdfFileHandle;
using LdfMessage = WelreTia.LdfMessage;

namespace RenbeMex
{
    /// <summary>
    /// pageViewer.xaml 的交互逻辑
    /// </summary>
    public partial class PageViewer2 : UserControl
    {
        public PageViewer2()
        {
            // InitializeComponent must run first, because it creates the named elements used
            // below.
            this.InitializeComponent();
            //写DataContext = this，在代码中才能用ItemsSource="{Binding ...}"数据绑定本自定义控件属性，不写DataContext会数据绑定失败
            this.lbTxMessage.DataContext = this;
            this.lbTxMessage7.DataContext = this;
        }
        /// <summary>
        /// DbcFileHandle的依赖属性
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(
                "DbcFileHandle",            // Dependency property's name
                typeof(DbcFileHandle),      // Dependency property's type
                typeof(PageViewer2),         // Owner type
                new FrameworkPropertyMetadata(null, //Default value
                    new PropertyChangedCallback(OnValueChanged)) // Handler for property change
                );
        /// <summary>
        /// 值属性的set访问器
        /// </summary>
        public DbcFileHandle DbcFileHandle
        {
            set
            {
                SetValue(ValueProperty, value);
            }
        }

        /// <summary>
        /// 属性值变化时回调函数
        /// </summary>
        /// <param name="obj">所属自定义控件</param>
        /// <param name="args">Dependency property changed event argments</param>
        private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Runs when a database handle is assigned. It switches the pages to CAN and binds that
            // handle's lists.
            var pageViewer = obj as PageViewer2;
            if (pageViewer != null)
            {
                // The second RemoveAt(2) acts on the item that shifted down, so these two calls
                // drop the third and fourth pages. The list must hold at least four items when
                // this runs.
                pageViewer.listbox.Items.RemoveAt(2);
                pageViewer.listbox.Items.RemoveAt(2);
                pageViewer.CanT.Visibility = Visibility.Visible;
                pageViewer.CanR.Visibility = Visibility.Visible;
                // The lists are bound to the handle's own collections, so they show whatever those
                // collections contain.
                pageViewer.lbTxMessage.ItemsSource = (args.NewValue as DbcFileHandle).TxMessageItems;
                // Each receive message is then passed to ReceiveInto with its ID and size, so its
                // frames update a shared entry.
                pageViewer.lbRxMessage.ItemsSource = (args.NewValue as DbcFileHandle).RxMessageItems;
                (args.NewValue as DbcFileHandle).RxMessageItems.ForEach(x => ReceiveInto(x.MessageId, x.MessageSize));
            }
        }

        /// <summary>
        /// LdfFileHandle的依赖属性
        /// </summary>
        public static readonly DependencyProperty ValueLdfProperty =
            DependencyProperty.Register(
                "LdfFileHandle",            // Dependency property's name
                typeof(LdfFileHandle),      // Dependency property's type
                typeof(PageViewer2),         // Owner type
                new FrameworkPropertyMetadata(null, //Default value
                    new PropertyChangedCallback(OnValueLdfChanged)) // Handler for property change
                );
        /// <summary>
        /// LdfFileHandle属性访问器
        /// </summary>
        public LdfFileHandle LdfFileHandle
        {
            get
            {
                return (LdfFileHandle)GetValue(ValueLdfProperty);
            }
            set
            {
                SetValue(ValueLdfProperty, value);
            }
        }
        /// <summary>
        /// LDF文件句柄属性值变化时回调函数
        /// </summary>
        /// <param name="obj">所属自定义控件</param>
        /// <param name="args">Dependency property changed event argments</param>
        private static void OnValueLdfChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Mirrors OnValueChanged for a LIN description handle. It also fills the schedule
            // choices.
            var pageViewer = obj as PageViewer2;
            if (pageViewer != null)
            {
                //更新LIN页面，将CAN页面移除
                pageViewer.listbox.Items.RemoveAt(0);
                // After the first removal the second page moves to index 0, so both leading pages
                // are removed.
                pageViewer.listbox.Items.RemoveAt(0);
                // Selecting the first remaining page keeps something shown.
                pageViewer.listbox.SelectedIndex = 0;
                // The left arrow is hidden here, matching what listbox_SelectionChanged does for
                // index 0.
                pageViewer.pagechanger_left.Visibility = Visibility.Hidden;

                pageViewer.LinT.Visibility = Visibility.Visible;
                pageViewer.LinR.Visibility = Visibility.Visible;
                pageViewer.lbTxMessage7.ItemsSource = (args.NewValue as LdfFileHandle).TxMessageItems;
                pageViewer.lbRxMessage8.ItemsSource = (args.NewValue as LdfFileHandle).RxMessageItems;
                // Every LIN receive message is registered the same way as the CAN ones.
                foreach (LdfMessage rx in (args.NewValue as LdfFileHandle).RxMessageItems)
                {
                    ReceiveInto(rx.MessageId, rx.MessageSize);
                }

                pageViewer.cbScheduleNameList7.ItemsSource = (args.NewValue as LdfFileHandle).ScheduleNameList;//向调度表选项填数据
                // The guard avoids indexing an empty list. With no schedules the combo box has no
                // selection, and ScheduleSend_Checked then passes null.
                if ((args.NewValue as LdfFileHandle).ScheduleNameList.Count > 0)
                {
                    pageViewer.cbScheduleNameList7.SelectedItem = (args.NewValue as LdfFileHandle).ScheduleNameList[0];//默认选中第一个
                }

            }
        }

        /// <summary>
        /// Gives the BitsRx of an Rx message the RxMessage it binds to, and has the current
        /// device's received frames update it.
        /// </summary>
        private static void ReceiveInto(int id, int dlc)
        {
            // The dictionary is static and shared with UpdateRxMessage, which reads it from the
            // device's receive event, so access goes through this lock.
            lock (BitsRx.s_rxMsgDic)
            {
                // Only the first registration of an ID creates an entry, and its size wins. If a
                // CAN and a LIN message share ID 0x10, they share one RxMessage. The size is cast
                // to byte, so values above 255 wrap.
                if (!BitsRx.s_rxMsgDic.ContainsKey(id))
                {
                    BitsRx.s_rxMsgDic.Add(id, new RxMessage((byte)dlc));
                }
            }
            // With no current device the entry is still registered, but no handler is attached
            // here.
            if (NeoDeviceManager.instance.CurDevice != null)
            {
                // UpdateRxMessage is a static method, so removing it and then adding it leaves
                // exactly one subscription. That holds however many receive messages call this.
                NeoDeviceManager.instance.CurDevice.RxEventHandler -= UpdateRxMessage;
                NeoDeviceManager.instance.CurDevice.RxEventHandler += UpdateRxMessage;
            }
        }

        /// <summary>
        /// Copies a received frame into the registered RxMessage with the same ID. Frames whose ID
        /// was never registered are dropped.
        /// </summary>
        private static void UpdateRxMessage(ObneVan.StructDefine.MessageDetail msg)
        {
            RxMessage rx;
            // The lock covers only the lookup; the byte copy below runs after it is released.
            lock (BitsRx.s_rxMsgDic)
            {
                if (!BitsRx.s_rxMsgDic.TryGetValue(msg.ID, out rx)) return;
            }
            // The frame is decoded into a temporary RxMessage and then copied field by field. This
            // keeps the dictionary entry the same object for anything that holds it.
            RxMessage received = new RxMessage(msg);
            rx.Byte0 = received.Byte0;
            rx.Byte1 = received.Byte1;
            rx.Byte2 = received.Byte2;
            rx.Byte3 = received.Byte3;
            rx.Byte4 = received.Byte4;
            rx.Byte5 = received.Byte5;
            rx.Byte6 = received.Byte6;
            rx.Byte7 = received.Byte7;
            // Extra bytes are overwritten only when the new frame carries them. Otherwise the
            // previous values stay.
            if (received.MoreByte != null) rx.MoreByte = received.MoreByte;
        }

        /// <summary>
        /// 消息所属属性的依赖属性
        /// </summary>
        public static readonly DependencyProperty MessageBelongProperty =
            DependencyProperty.Register(
                "MessageBelong",    // Dependency property's name
                typeof(string),          // Dependency property's type
                typeof(PageViewer2), // Owner type
                new PropertyMetadata("DBC1", // Default value
                    OnMessageBelongChanged) // Handler for property change
                );
        /// <summary>
        /// 属性访问器
        /// </summary>
        public string MessageBelong
        {
            get
            {
                return (string)GetValue(MessageBelongProperty);
            }
            set
            {
                SetValue(MessageBelongProperty, value);
            }
        }
        /// <summary>
        /// 属性值变化时回调函数
        /// </summary>
        /// <param name="obj">所属自定义控件</param>
        /// <param name="args">Dependency property changed event argments</param>
        private static void OnMessageBelongChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
        }

        /// <summary>
        /// 消息网络依赖属性
        /// </summary>
        public static readonly DependencyProperty MessageNetProperty =
            DependencyProperty.Register(
                "MessageNet",    // Dependency property's name
                typeof(EnumDefine.eNetWorkID),          // Dependency property's type
                typeof(PageViewer2), // Owner type
                new PropertyMetadata(EnumDefine.eNetWorkID.NET_NONE, // Default value
                    OnMessageNetChanged) // Handler for property change
                );
        /// <summary>
        /// 消息网络属性访问器
        /// </summary>
        public EnumDefine.eNetWorkID MessageNet
        {
            get
            {
                return (EnumDefine.eNetWorkID)GetValue(MessageNetProperty);
            }
            set
            {
                SetValue(MessageNetProperty, value);
            }
        }

        /// <summary>
        /// Depth-first search that returns the first descendant of the given type. Each child is
        /// tested before its own subtree, in child index order. Returns null when nothing matches.
        /// </summary>
        private static childItem FindVisualChild<childItem>(DependencyObject obj)
where childItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                    return (childItem)child;
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }
        /// <summary>
        /// 消息网络属性改变调用
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="args"></param>
        private static void OnMessageNetChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Runs whenever MessageNet changes, whether from a combo box, EnabledLinNetList or a
            // caller.
            var control = obj as PageViewer2;
            if (control != null)
            {

                // Only the combo box of a visible bus page is synced. Setting SelectedItem
                // re-enters cbNetSelecter_SelectionChanged with the same value. WPF does not call
                // the change callback for an equal value, so this does not loop.
                if (control.CanT.Visibility == Visibility.Visible)
                {
                    //更新当前自定义控件的CAN网络选项
                    control.cbCanNetSelecter.SelectedItem = (EnumDefine.eNetWorkID)args.NewValue;

                }

                //控制台报文中更新选项
                if (control.LinT.Visibility == Visibility.Visible)
                {
                    //更新当前自定义控件的Lin网络选项
                    control.cbLinNetSelecter.SelectedItem = (EnumDefine.eNetWorkID)args.NewValue;

                }

                // The slave-header setup below needs an open device.
                if (NeoDeviceManager.instance.CurDevice != null) //  如果打开了硬件
                {
                    // The channel list is copied into a List so ForEach can be used.
                    List<AisleModel> lst = NeoDeviceManager.instance.CurDevice.AisleList.ToList<AisleModel>();
                    
                    lst.ForEach((a) =>
                    {
                        // Work is done only for a slave channel whose ID equals the newly selected
                        // network.
                        if ((a.AisleID == (EnumDefine.eNetWorkID)args.NewValue) && (a.IsSlaver)) //如果找到了选中的Lin线，而且是Slaver
                        {
                            /////////////////////////////////////////////////////////////////////////////////////自动设置Lin-Master中的Slaver端
                            if(NeoDeviceManager.instance.CurDevice.DeviceInfo.DeviceType == 2)    //找到PV02设备
                            {
                                if (control.LdfFileHandle != null)
                                {
                                    foreach (LdfMessage txMessage in control.LdfFileHandle.TxMessageItems)  //轮询Lin-Master中的所有报文
                                    {
                                        // The Contains check keeps each ID in the list once, even
                                        // when this callback runs again.
                                        if(!FendarenCom.SlaverHeaderList.Contains(txMessage.MessageId))
                                        {
                                            FendarenCom.SlaverHeaderList.Add(txMessage.MessageId);
                                        }

                                        if (NeoDeviceManager.instance.CurDevice != null)
                                        {
                                            // One frame is sent per LDF transmit message on the
                                            // matched channel.
                                            NeoDeviceManager.instance.CurDevice.TxMsg(txMessage.MessageId,
                                            0, 0, 0, 0,0, 0, 0, 0, null, 0, true, a.AisleID, false, true); //发送一遍报文，让采集回来的采集到，加到SlaverHeaderList中
                                            // This sleep runs on the thread that set MessageNet,
                                            // normally the UI thread. Twenty transmit messages
                                            // block it for about one second.
                                            Thread.Sleep(50);
                                        }
                                    }
                                }
                            }
                            else if(NeoDeviceManager.instance.CurDevice.DeviceInfo.DeviceType == 1024)    //找到VC02A设备
                            {
                                if (control.LdfFileHandle != null)
                                {
                                    foreach (LdfMessage txMessage in control.LdfFileHandle.TxMessageItems)  //轮询Lin-Master中的所有报文
                                    {
                                        // Same duplicate-free registration as the type 2 branch,
                                        // but in the other device class's list.
                                        if(!CAEAVC02A.SlaverHeaderList.Contains(txMessage.MessageId))
                                        {
                                            CAEAVC02A.SlaverHeaderList.Add(txMessage.MessageId);
                                        }

                                        if (NeoDeviceManager.instance.CurDevice != null)
                                        {
                                            // Same per-message send as the type 2 branch, on the
                                            // matched channel.
                                            NeoDeviceManager.instance.CurDevice.TxMsg(txMessage.MessageId,
                                            0, 0, 0, 0,0, 0, 0, 0, null, 0, true, a.AisleID, false, true); //发送一遍报文，让采集回来的采集到，加到SlaverHeaderList中
                                            Thread.Sleep(50);
                                        }
                                    }
                                }
                            }
                            /////////////////////////////////////////////////////////////////////////////////以上代码自动设置Lin-Master中的Slaver端
                        }
                    });

                   
                }
            }
        }

        /// <summary>
        /// enabledLinNetList的依赖属性
        /// </summary>
        public static readonly DependencyProperty EnabledLinNetListProperty =
            DependencyProperty.Register(
                "EnabledLinNetList",            // Dependency property's name
                typeof(ObservableCollection<EnumDefine.eNetWorkID>),      // Dependency property's type
                typeof(PageViewer2),         // Owner type
                new FrameworkPropertyMetadata(new ObservableCollection<EnumDefine.eNetWorkID>(), //Default value
                    new PropertyChangedCallback(OnEnabledLinNetListChanged)) // Handler for property change
                );
        /// <summary>
        /// EnabledLinNetList属性值
        /// </summary>
        public ObservableCollection<EnumDefine.eNetWorkID> EnabledLinNetList
        {
            // The default collection is one instance shared by every PageViewer2 that never sets
            // its own.
            get
            {
                return (ObservableCollection<EnumDefine.eNetWorkID>)GetValue(EnabledLinNetListProperty);
            }
            set
            {
                SetValue(EnabledLinNetListProperty, value);
            }
        }
        /// <summary>
        /// EnabledLinNetList属性值变化时回调函数
        /// </summary>
        /// <param name="obj">所属自定义控件</param>
        /// <param name="args">Dependency property changed event argments</param>
        private static void OnEnabledLinNetListChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Re-applies MessageNet against a new list of enabled LIN networks.
            var pageViewer = obj as PageViewer2;
            if (pageViewer != null)
            {
                var selectedNet = pageViewer.MessageNet;    //拿到当前MessageNet的值
                // Passing through NET_NONE makes the final assignment a real change, so
                // OnMessageNetChanged runs again even when the value is kept. With old value B and
                // new list {A, B}, MessageNet goes B, NONE, B.
                pageViewer.MessageNet = EnumDefine.eNetWorkID.NET_NONE; //把Messgenet的值设置为NONE。使仿真页选项直接跳到最上面那个选项
                // If the list is non-empty and lacks the old value, the first entry is chosen.
                // With old value C and list {A, B}, MessageNet becomes A. An empty list restores
                // the old value.
                if ((args.NewValue as ObservableCollection<EnumDefine.eNetWorkID>).Count > 0 && !(args.NewValue as ObservableCollection<EnumDefine.eNetWorkID>).Contains(selectedNet)) //如果串口个数大于0且串口值不包含当前值
                {
                    pageViewer.MessageNet = (args.NewValue as ObservableCollection<EnumDefine.eNetWorkID>)[0];  //选中第一个
                }
                else
                {
                    pageViewer.MessageNet = selectedNet;  //仍选中当前值
                }
            }
        }
        /// <summary>
        /// Pages left or right through the list box, using the button's Tag text to tell the two
        /// apart.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var Temp = (sender as Button).Tag.ToString();//这个Butont.Tag属性存储着att名
            if(Temp == "left")
            {
                // At the first page, left does nothing.
                if(listbox.SelectedIndex > 0)
                {
                    listbox.SelectedIndex--;
                    listbox.ScrollIntoView(listbox.Items[listbox.SelectedIndex]);
                }
            }
            else if(Temp == "right")
            {
                // At the last page, right does nothing.
                if (listbox.SelectedIndex != listbox.Items.Count - 1)
                {
                    listbox.SelectedIndex++;
                    listbox.ScrollIntoView(listbox.Items[listbox.SelectedIndex]);
                }
            }
        }
        //Listbox选项改变事件
        private void listbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can be raised while the XAML is still loading, before these arrow
            // fields are set.
            if((pagechanger_right == null)|| (pagechanger_left == null))
            {
                return;
            }
            // Pages come in pairs, transmit then receive. After one bus's pages are removed only
            // indices 0 and 1 remain, and the full list uses 2 and 3. Index -1 changes neither
            // arrow.
            if((listbox.SelectedIndex == 1) || (listbox.SelectedIndex == 3))//选中最后一个
            {
                pagechanger_right.Visibility = Visibility.Hidden;
                pagechanger_left.Visibility = Visibility.Visible;
            }
            else if((listbox.SelectedIndex == 0) || (listbox.SelectedIndex == 2))//选中第一个
            {
                pagechanger_right.Visibility = Visibility.Visible;
                pagechanger_left.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// The search box's table is one for all pages: it is set from this page's lists when
        /// one of its search boxes is used.
        /// </summary>
        private void searchbox_GotFocus(object sender, RoutedEventArgs e)
        {
            // The slot numbers 1, 2, 5 and 6 pair with the TxRx_find_flag values tested in
            // searchbox_KeyDown: 1/3, 2/4, 5/7 and 6/8.
            MessageNameIdConverter.Fill(1, lbTxMessage.Items);
            MessageNameIdConverter.Fill(2, lbRxMessage.Items);
            MessageNameIdConverter.Fill(5, lbTxMessage7.Items);
            MessageNameIdConverter.Fill(6, lbRxMessage8.Items);
        }

        private void searchbox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter triggers a jump.
            if (e.Key == Key.Enter)
            {
                // With no hit recorded in SearchBox, a notice is shown instead.
                if (SearchBox.find_flag == true)
                {
                    if (SearchBox.TxRx_find_flag == 1 || SearchBox.TxRx_find_flag == 3)
                    {
                        // The jump happens only when the list has items and its page is the one
                        // shown. search_count from SearchBox is used directly as the index.
                        if (lbTxMessage.Items.Count != 0 && listbox.SelectedItem == CanT)
                        {
                            lbTxMessage.Focus();
                            lbTxMessage.SelectedIndex = (int)(SearchBox.search_count);
                            lbTxMessage.ScrollIntoView(lbTxMessage.Items[lbTxMessage.SelectedIndex]);

                        }
                        else
                        {
                            Toast toast = new Toast();
                            toast.Show("ID格式错误或该页不存在此ID");
                        }

                    }
                    // The flag blocks are separate ifs, but any single flag value matches at most
                    // one of them.
                    if (SearchBox.TxRx_find_flag == 2 || SearchBox.TxRx_find_flag == 4)
                    {
                        // Same rule for the CAN receive page.
                        if (lbRxMessage.Items.Count != 0 && listbox.SelectedItem == CanR)
                        {
                            lbRxMessage.Focus();
                            lbRxMessage.SelectedIndex = (int)(SearchBox.search_count);
                            lbRxMessage.ScrollIntoView(lbRxMessage.Items[lbRxMessage.SelectedIndex]);
                        }
                        else
                        {
                            Toast toast = new Toast();
                            toast.Show("ID格式错误或该页不存在此ID");
                        }
                    }

                    if (SearchBox.TxRx_find_flag == 5 || SearchBox.TxRx_find_flag == 7)
                    {
                        // Same rule for the LIN transmit page.
                        if (lbTxMessage7.Items.Count != 0 && listbox.SelectedItem == LinT)
                        {
                            lbTxMessage7.Focus();
                            lbTxMessage7.SelectedIndex = (int)(SearchBox.search_count);
                            lbTxMessage7.ScrollIntoView(lbTxMessage7.Items[lbTxMessage7.SelectedIndex]);
                        }
                        else
                        {
                            Toast toast = new Toast();
                            toast.Show("ID格式错误或该页不存在此ID");
                        }


                    }

                    if (SearchBox.TxRx_find_flag == 6 || SearchBox.TxRx_find_flag == 8)
                    {
                        // Same rule for the LIN receive page.
                        if (lbRxMessage8.Items.Count != 0 && listbox.SelectedItem == LinR)
                        {
                            lbRxMessage8.Focus();
                            lbRxMessage8.SelectedIndex = (int)(SearchBox.search_count);
                            lbRxMessage8.ScrollIntoView(lbRxMessage8.Items[lbRxMessage8.SelectedIndex]);
                        }
                        else
                        {
                            Toast toast = new Toast();
                            toast.Show("ID格式错误或该页不存在此ID");
                        }
                    }
                }
                else
                {
                    Toast toast = new Toast();
                    toast.Show("ID格式错误或该页不存在此ID");
                }
            }
        }

        /// <summary>
        /// Starts the 0x3C sleep stress on the channel in MessageNet.
        /// </summary>
        private void btn_Sendms3C_Checked(object sender, RoutedEventArgs e)
        {
            // Unchecking the schedule toggle fires ScheduleSend_Unchecked, which stops any running
            // schedule, so the two modes do not run together.
            btn_ScheduleSend.IsChecked = false;
            // The selected LIN message is the wake-up header sent after the 0x3C frame.
            LdfMessage head = lbTxMessage7.SelectedItem as LdfMessage;
            int delay;
            // A selected LIN message and an integer delay are both required.
            if (head == null || !int.TryParse(tb_Delat3C.Text, out delay))
            {
                new Toast().Show("请选择唤醒报文并输入中断时间");
                // Resetting the toggle raises btn_Sendms3C_Unchecked, which calls StopAll3CSleep.
                btn_Sendms3C.IsChecked = false;
                return;
            }
            NeoDeviceManager.instance.Start3CSleepStress(delay, head.MessageId, MessageNet);
        }

        private void btn_Sendms3C_Unchecked(object sender, RoutedEventArgs e)
        {
            NeoDeviceManager.instance.StopAll3CSleep();
        }

        private void ScheduleSend_Checked(object sender, RoutedEventArgs e)
        {
            // The combo box is locked while a schedule runs, so the name stopped on uncheck is the
            // name that was started.
            cbScheduleNameList7.IsEnabled = false;
            // Unchecking the 0x3C toggle stops the stress through its Unchecked handler.
            btn_Sendms3C.IsChecked = false;
            // A missing selection passes null as the schedule name.
            NeoDeviceManager.instance.StartLinHeaderSchedule(cbScheduleNameList7.SelectedItem as string);
        }

        private void ScheduleSend_Unchecked(object sender, RoutedEventArgs e)
        {
            cbScheduleNameList7.IsEnabled = true;
            // Nothing is stopped when no schedule name is selected.
            if (cbScheduleNameList7.SelectedItem != null)
            {
                NeoDeviceManager.instance.StopLinSchedule((string)cbScheduleNameList7.SelectedItem);
            }
        }

        /// <summary>
        /// CAN/LIN网络修改事件方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbNetSelecter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Both network combo boxes use this handler. A null or non-enum SelectedItem
                // throws on the cast, and the catch leaves MessageNet unchanged.
                MessageNet = (EnumDefine.eNetWorkID)(sender as ComboBox).SelectedItem; //给MessageNet赋值
            }
            catch
            {
                return;
            }
        }
    }
}
