/*
 * A WPF templated control holds a list of message frames and sends them as one sequence through
 * its Device. MessageCol starts with FrameNums entries, and OnFrameNumsChanged adds or removes
 * entries at the end so the count follows later FrameNums changes. Starting, either through
 * StartPeriodCommand or by checking the template's "tBtnPeriod" toggle, queues every frame with a
 * delay entry between neighbours and then calls SetTxEvent. Stopping, either through
 * StopPeriodCommand or by unchecking the toggle, asks NeoDeviceManager.instance to stop each
 * frame's ArbId.
 */
using ObneVan;
using EnumDefine = ObneVan.EnumDefine;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace RenbeMex.Classes
{
    public class MulPeriodTxBtn : Control
    {
        public static readonly DependencyProperty DeviceProperty = 
            DependencyProperty.Register("Device", typeof(FendarenNeoDevice), typeof(MulPeriodTxBtn));
        public static readonly DependencyProperty FrameNumsProperty =
            DependencyProperty.Register("FrameNums",typeof(int),typeof(MulPeriodTxBtn),new PropertyMetadata(1, OnFrameNumsChanged));
        static MulPeriodTxBtn()
        {
            InitializeCommands();
            // Makes the theme style keyed to this type supply the control template, which is where
            // "tBtnPeriod" comes from.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MulPeriodTxBtn), new FrameworkPropertyMetadata(typeof(MulPeriodTxBtn)));
        }
        public MulPeriodTxBtn()
        {
            MessageCol = new System.Collections.ObjectModel.ObservableCollection<MessageInfo>();
            // No property value is set yet while the constructor runs, so FrameNums is the default
            // 1 and one entry is created; later values go through OnFrameNumsChanged.
            for(int i=0; i < FrameNums; i++)
            {
                MessageCol.Add(new MessageInfo());
            }
        }
        /// <summary>
        /// Neo设备
        /// </summary>
        [Category("MulPeriodTxBtn")]
        public FendarenNeoDevice Device
        {
            get { return (FendarenNeoDevice)GetValue(DeviceProperty); }
            set { SetValue(DeviceProperty, value); }
        }
        /// <summary>
        /// 指定帧数是否可编辑
        /// </summary>
        [Category("MulPeriodTxBtn")]
        public bool FrameNumsEditable { get; set; }
        /// <summary>
        /// 指定帧数
        /// </summary>
        [Category("MulPeriodTxBtn")]
        public int FrameNums
        {
            get { return (int)GetValue(FrameNumsProperty);}
            set { SetValue(FrameNumsProperty, value);}
        }
        /// <summary>
        /// Only the difference between old and new value is applied, so MessageCol must already
        /// hold oldValue entries when this runs.
        /// </summary>
        private static void OnFrameNumsChanged(DependencyObject Obj,DependencyPropertyChangedEventArgs Args)
        {
            //messageCol和FrameNums绑定的
            MulPeriodTxBtn button = Obj as MulPeriodTxBtn;
            if(button != null)
            {
                int newValue = (int)Args.NewValue;
                int oldValue = (int)Args.OldValue;
                if (newValue > oldValue)
                {
                    // Example: going from 2 to 4 appends two empty MessageInfo entries and keeps
                    // the existing two.
                    for(int i = 0; i < (newValue-oldValue); i++)
                    {
                        button.MessageCol.Add(new MessageInfo());
                    }
                }
                else
                {
                    // Removes from the end downward. Example: going from 5 to 3 calls RemoveAt(4),
                    // then RemoveAt(3), leaving the first three entries.
                    for(int i = oldValue; i > newValue; i--)
                    { 
                        button.MessageCol.RemoveAt(i-1);
                    }
                }
            }
        }
        /// <summary>
        /// Its count is kept equal to FrameNums, and as an ObservableCollection it raises change
        /// notifications for those adds and removes.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<MessageInfo> MessageCol { get; set; }
        #region Commands
        /// <summary>
        /// 开始多帧发送
        /// </summary>
        public static RoutedCommand StartPeriodCommand { get; set; }
        protected static void OnStartPeriodCommand(object Sender,ExecutedRoutedEventArgs E)
        {
            MulPeriodTxBtn button = Sender as MulPeriodTxBtn;
            if (button != null)
            {
                button.OnStartPeriod();
            }
        }
        protected void OnStartPeriod()
        {
            if (Device != null)
            {
                int index = 0;
                // With three frames the queue is frame0, delay0, frame1, delay1, frame2: each
                // delay uses the DelayTime of the frame before it, and the last frame's DelayTime
                // is not queued.
                foreach (var item in MessageCol)
                {
                    Device.PushTxWork(new TxWorkArg(item.ArbId, item.B0, item.B1, item.B2, item.B3, item.B4, item.B5, item.B6, item.B7, item.MoreByte, item.Dlc, false,
                        EnumDefine.eNetWorkID.NET_LIN, item.IsCanFD, item.FdSwitch));
                    if (index != MessageCol.Count - 1)
                    {
                        Device.PushTxWork(new TxWorkArg(item.DelayTime));
                    }
                    index++;
                }
                // Still called when MessageCol is empty and nothing was queued; with a null Device
                // nothing happens at all.
                Device.SetTxEvent();
            }
        }
        /// <summary>
        /// 停止多帧发送
        /// </summary>
        public static RoutedCommand StopPeriodCommand { get; set; }
        protected static void OnStopPeriodCommand(object Sender,ExecutedRoutedEventArgs E)
        {
            MulPeriodTxBtn button = Sender as MulPeriodTxBtn;
            if (button != null)
            {
                button.OnStopPeriod();
            }
        }
        protected void OnStopPeriod()
        {
            // Stops by ArbId, so frames that share an ArbId get more than one stop call for that
            // id.
            foreach (var item in MessageCol)
            {
                NeoDeviceManager.instance.StopPeriodMessage(item.ArbId);
            }
            _isPeriodTxStart = false;
        }
        /// <summary>
        /// 这个用来指示多帧发送线程是否已经启动，
        /// </summary>
        private bool _isPeriodTxStart;    
        #endregion
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The toggle is optional: if the template has no ToggleButton named "tBtnPeriod", the
            // commands are the only way to start and stop.
            ToggleButton tgBtnPeriod = GetTemplateChild("tBtnPeriod") as ToggleButton;
            if(tgBtnPeriod != null)
            {
                tgBtnPeriod.Checked += PeriodTxButton_Checked;
                tgBtnPeriod.Unchecked += PeriodTxButton_UnChecked;
            }
        }
        private static void InitializeCommands()
        {
            StartPeriodCommand = new RoutedCommand("StartPeriodCommand", typeof(MulPeriodTxBtn));
            StopPeriodCommand = new RoutedCommand("StopPeriodCommand",typeof(MulPeriodTxBtn));
            // Class bindings apply to every instance, so a command routed to any MulPeriodTxBtn
            // reaches the static handler with that instance as Sender.
            CommandManager.RegisterClassCommandBinding(typeof(MulPeriodTxBtn), new CommandBinding(StartPeriodCommand, OnStartPeriodCommand));
            CommandManager.RegisterClassCommandBinding(typeof(MulPeriodTxBtn), new CommandBinding(StopPeriodCommand, OnStopPeriodCommand));
        }
        /// <summary>
        /// The Device check happens when the toggle is checked, not when the template is applied,
        /// so a Device set later is still used.
        /// </summary>
        private void PeriodTxButton_Checked(object sender, RoutedEventArgs e)
        {
            if (Device != null)
            {
                int i = 0;
                foreach (var item in MessageCol)
                {
                    // This builds the same queue as OnStartPeriod. All frames are queued on NET_LIN.
                    Device.PushTxWork(new TxWorkArg(item.ArbId, item.B0, item.B1, item.B2, item.B3, item.B4, item.B5, item.B6, item.B7, item.MoreByte, item.Dlc, false, EnumDefine.eNetWorkID.NET_LIN, item.IsCanFD,item.FdSwitch));
                    if (i != MessageCol.Count - 1) //最后一个元素不需要延时
                    {
                        Device.PushTxWork(new TxWorkArg(item.DelayTime));
                    }
                    ++i;
                }
                Device.SetTxEvent();
            }
        }
        private void PeriodTxButton_UnChecked(object sender, RoutedEventArgs e)
        {
            // Unchecking the toggle stops the same messages that StopPeriodCommand stops.
            OnStopPeriod();
        }
    }
}
