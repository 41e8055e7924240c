/*
 * A WPF control that edits a list of frame rows (MessageCol) and sends them through a
 * FendarenNeoDevice. FrameNums grows or trims the list. TTag picks an XML file in the
 * application's Xml folder to load rows from, and rows are saved back to that file whenever focus
 * leaves the control or any child. Device and EnabledNetList push LIN availability and the allowed
 * networks into each existing row. TxCommand queues every row on the device for sending, and
 * TxCommand1 passes an alternating flag to periodic sending in the shared
 * NeoDeviceManager.instance.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

using System.Collections.ObjectModel;
using FendarenCommon;
using ObneVan;
using EnumDefine = ObneVan.EnumDefine;

namespace RenbeMex
{  
    public class MultiFrameTx:Control
    {

        public static readonly DependencyProperty DeviceProperty = DependencyProperty.Register("Device", typeof(FendarenNeoDevice), typeof(MultiFrameTx),
                           new PropertyMetadata(null, OnDeviceChanged));
        [System.ComponentModel.Category("MultiFrameTx")]
        public FendarenNeoDevice Device
        {
            get { return (FendarenNeoDevice)GetValue(DeviceProperty); }
            set { SetValue(DeviceProperty, value); }
        }

        /// <summary>
        /// Acts only when the new device is not null. DeviceType 2 enables LIN on each row, and any
        /// other type also clears IsLinFrame so no row stays marked as LIN. Only rows present at
        /// that moment change.
        /// </summary>
        private static void OnDeviceChanged(DependencyObject Obj, DependencyPropertyChangedEventArgs Args)
        {
            MultiFrameTx Ctrl = Obj as MultiFrameTx;
            if (null != Ctrl)
            {
                if (null == Ctrl.Device)
                    return;

                if (2 == (Args.NewValue as FendarenNeoDevice).DeviceInfo.DeviceType)
                {
                    foreach (var temp in Ctrl.MessageCol)
                    {
                        temp.IsLinEnable = true;
                    }
                }
                else
                {
                    foreach (var temp in Ctrl.MessageCol)
                    {
                        temp.IsLinFrame = false;
                        temp.IsLinEnable = false;
                    }
                }
            }
        }


        public static readonly DependencyProperty EnabledNetListProperty = DependencyProperty.Register("EnabledNetList", typeof(ObservableCollection<EnumDefine.eNetWorkID>), typeof(MultiFrameTx),
                           new PropertyMetadata(null, OnEnabledNetListChanged));
        [System.ComponentModel.Category("BitsTx")]
        public ObservableCollection<EnumDefine.eNetWorkID> EnabledNetList
        {
            get { return (ObservableCollection<EnumDefine.eNetWorkID>)GetValue(EnabledNetListProperty); }
            set { SetValue(EnabledNetListProperty, value); }
        }

        /// <summary>
        /// Every row gets the same collection instance. A row whose Net is not in a non-empty list
        /// moves to the list's first network, and an empty list leaves Net unchanged.
        /// </summary>
        private static void OnEnabledNetListChanged(DependencyObject Obj, DependencyPropertyChangedEventArgs Args)
        {
            MultiFrameTx Ctrl = Obj as MultiFrameTx;
            if (null != Ctrl)
            {
                foreach (var temp in Ctrl.MessageCol)
                {
                    temp.EnabledNetList = Args.NewValue as ObservableCollection<EnumDefine.eNetWorkID>;
                    if (temp.EnabledNetList.Count > 0 && !temp.EnabledNetList.Contains(temp.Net))
                        temp.Net = temp.EnabledNetList[0];
                }
            }
        }

        public static readonly DependencyProperty TTagProperty = DependencyProperty.Register("TTag", typeof(int), typeof(MultiFrameTx),
                           new PropertyMetadata(0, OnTTagChanged));
        [System.ComponentModel.Category("MultiFrameTx")]
        public int TTag
        {
            get { return (int)GetValue(TTagProperty); }
            set { SetValue(TTagProperty, value); }
        }

        /// <summary>
        /// The file name carries the tag, so TTag 3 reads MultiFrameTx3.xml, and if there is no
        /// file the current rows stay. FrameNums is then set to the row count, which leaves the
        /// rows untouched because OnFrameNumsChanged finds nothing to add or remove.
        /// </summary>
        private static void OnTTagChanged(DependencyObject Obj, DependencyPropertyChangedEventArgs Args)
        {
            MultiFrameTx Ctrl = Obj as MultiFrameTx;
            if (null != Ctrl)
            {
                string inputString = Args.NewValue.ToString();

                ObservableCollection<MessageInfo> _messageCol = new ObservableCollection<MessageInfo>();
                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "Xml\\MultiFrameTx" + inputString + ".xml"))
                {
                    XmlSerializerHelper.Load(out _messageCol, AppDomain.CurrentDomain.BaseDirectory + "xml\\MultiFrameTx" + inputString + ".xml");
                    Ctrl.MessageCol = _messageCol;
                }
                Ctrl.FrameNums = Ctrl.MessageCol.Count;
            }
        }

        public static readonly DependencyProperty FrameNumsProperty = DependencyProperty.Register("FrameNums", typeof(int), typeof(MultiFrameTx), new PropertyMetadata(1, OnFrameNumsChanged));
        [System.ComponentModel.Category("MultiFrameTx")]
        public int FrameNums
        {
            get { return (int)GetValue(FrameNumsProperty); }
            set { SetValue(FrameNumsProperty, value); }
        }

        /// <summary>
        /// Adds rows at the end when the new count is larger and removes them from the end when it
        /// is smaller, so existing rows keep their data. Going from 1 row to 3 gives the new rows
        /// B0 0x21 and 0x22, both copying row 0's ArbId. Going from 0 rows to 2 gives B0 0x10 then
        /// 0x21, and ArbId keeps its default.
        /// </summary>
        private static void OnFrameNumsChanged(DependencyObject Obj, DependencyPropertyChangedEventArgs Args)
        {
            MultiFrameTx Ctrl = Obj as MultiFrameTx;
            if (null != Ctrl)
            {
                int num = (int)Args.NewValue;
                int framesTx_Count = Ctrl.MessageCol.Count;
                if (num > framesTx_Count)
                {
                    for (int i = 0; i < (num - framesTx_Count); i++)
                    {
                        MessageInfo NodeConfigInfo = new MessageInfo();
                        // Seeds B0 with the consecutive-frame number of the row: row 1 gives 0x21,
                        // row 15 0x2F, row 16 0x20 and row 17 0x21 again.
                        NodeConfigInfo.B0 = (byte)(0x20 | ((framesTx_Count + i) & 0x0F));
                        if (framesTx_Count != 0)
                            NodeConfigInfo.ArbId = Ctrl.MessageCol[framesTx_Count - 1].ArbId;
                        else
                        {
                            if (i == 0)
                                NodeConfigInfo.B0 = 0x10;
                        }
                        NodeConfigInfo.EnabledNetList = Ctrl.EnabledNetList;
                        Ctrl.MessageCol.Add(NodeConfigInfo);
                    }
                }
                else
                {
                    // Removing from the highest index down keeps each RemoveAt index valid; for
                    // example, going from 5 rows to 2 removes indices 4, 3 and 2.
                    for (int i = framesTx_Count; i > num; i--)
                    {
                        Ctrl.MessageCol.RemoveAt(i - 1);
                    }
                }

            }
        }

        /// <summary>
        /// Registers both commands once for the type and sets the default style key to this type.
        /// </summary>
        static MultiFrameTx()
        {
            InitializeCommands();
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MultiFrameTx), new FrameworkPropertyMetadata(typeof(MultiFrameTx)));
        }
        public MultiFrameTx()
        {
            // FrameNums still holds its default of 1 here, so a new control starts with one row,
            // and these rows get no EnabledNetList.
            MessageCol = new ObservableCollection<MessageInfo>();
            for (int i= 0; i < FrameNums; i++)
                MessageCol.Add(new MessageInfo());

            this.LostFocus += MultiFrameTx_LostFocus;
        }

        /// <summary>
        /// LostFocus bubbles, so leaving any child editor also saves. The path matches the one
        /// OnTTagChanged reads for the current TTag.
        /// </summary>
        private void MultiFrameTx_LostFocus(object sender, RoutedEventArgs e)
        {
            XmlSerializerHelper.Save(this.MessageCol, AppDomain.CurrentDomain.BaseDirectory+"Xml\\MultiFrameTx"+ this.TTag+".xml", false);
        }

        /// <summary>
        /// Class bindings run the handler on whichever MultiFrameTx the command executes on,
        /// passing it as Sender.
        /// </summary>
        private static void InitializeCommands()
        {
            TxCommand = new RoutedCommand("TxCommand", typeof(MultiFrameTx));
            TxCommand1 = new RoutedCommand("TxCommand1", typeof(MultiFrameTx));

            CommandManager.RegisterClassCommandBinding(typeof(MultiFrameTx), new CommandBinding(TxCommand, OnTxCommand));
            CommandManager.RegisterClassCommandBinding(typeof(MultiFrameTx), new CommandBinding(TxCommand1, OnTxCommand1));
        }

        public ObservableCollection<MessageInfo> MessageCol { get; set; }


        /// <summary>
        /// The value is passed to PeriodTx before it is flipped, so the first TxCommand1 passes
        /// false and the next passes true.
        /// </summary>
        public bool PeriodButtonCommand = false;

        public static RoutedCommand TxCommand { get; set; }
        protected static void OnTxCommand(object Sender, ExecutedRoutedEventArgs E)
        {
            MultiFrameTx Ctrl = Sender as MultiFrameTx;

            if (null != Ctrl)
                Ctrl.OnTx();
        }

        /// <summary>
        /// Queues every row Count times with a delay item between sends, skipping only the delay
        /// after the very last send, then signals the device to run the queue. A row with a Count
        /// of 0 or below is not sent.
        /// </summary>
        public void OnTx()
        {
            NeoDeviceManager _deviceManager = new NeoDeviceManager();
            if (null != this.Device)
            {
                // Row index used to spot the last row, whose final send gets no trailing delay;
                // for example, rows with Count 2 and 1 queue send, delay, send, delay, send.
                int framesTx_Count = 0;
                foreach (var temp in MessageCol)
                {
                    for (int i = 0; i < temp.Count; i++)
                    {
                        // LIN is chosen when the Net value's name contains "LIN".
                        this.Device.PushTxWork(new TxWorkArg(temp.ArbId, temp.B0, temp.B1, temp.B2, temp.B3, temp.B4, temp.B5, temp.B6, temp.B7,
                            temp.MoreByte, temp.Dlc, temp.Net.ToString().Contains("LIN"), temp.Net, temp.IsCANFD,temp.FdSwitch));
                        if (framesTx_Count != (MessageCol.Count - 1) || i != (temp.Count - 1))//最后一个发送结束 不需要加延时
                            this.Device.PushTxWork(new TxWorkArg(temp.DelayTime));
                    }
                    framesTx_Count++;
                }
                // Signalled once, after every item has been pushed.
                this.Device.SetTxEvent();//使事件 激活工作
            }
        }

        public static RoutedCommand TxCommand1 { get; set; }
        /// <summary>
        /// The flag flips even when Device is null and PeriodTx does nothing, so the next run
        /// passes the opposite value.
        /// </summary>
        protected static void OnTxCommand1(object Sender, ExecutedRoutedEventArgs E)
        {
            MultiFrameTx Ctrl = Sender as MultiFrameTx;

            if (null != Ctrl)
            {
                Ctrl.PeriodTx(Ctrl.PeriodButtonCommand);
                Ctrl.PeriodButtonCommand = !Ctrl.PeriodButtonCommand;
            }
        }

        /// <summary>
        /// Hands all rows, the flag and TTag to the shared NeoDeviceManager.instance.
        /// </summary>
        protected void PeriodTx(bool PeriodButtonCommand)
        {
            if (null != this.Device)
            {
                NeoDeviceManager.instance.StartPeriodMessage(MessageCol,PeriodButtonCommand,this.TTag);
            }
        }
    }
}
