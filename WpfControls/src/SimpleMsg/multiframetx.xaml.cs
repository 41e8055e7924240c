/*
 * Edits and transmits a list of CAN or LIN frame rows held in MessageCol, with the control serving
 * as its own DataContext. The row count lives in the FrameNums dependency property, which is set
 * through Nums from the count box or from the add and remove buttons. Its change callback grows or
 * trims MessageCol and then rebuilds the channel list, and that list's own callback pushes it into
 * every row. Single sends one row Count times through the device of the row's configured channel,
 * while Cycle starts or stops a periodic send of the row through NeoDeviceManager.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;
using WelreTia;
using EnumDefine = WelreTia.EnumDefine;
using StructDefine = WelreTia.StructDefine;

namespace WpfControls.SimpleMsg
{
    /// <summary>
    /// MultiFrameTx.xaml 的交互逻辑
    /// </summary>
    public partial class MultiFrameTx : UserControl
    {
        #region DP
        /// <summary>
        /// FrameNums is the row count, and OnFrameNumsChanged resizes MessageCol to match it. The
        /// callback runs only when the value actually changes, so setting the same count does
        /// nothing; the default of 1 agrees with _frameNums.
        /// </summary>
        public static readonly DependencyProperty FrameNumsProperty = DependencyProperty.Register("FrameNums", typeof(int), typeof(MultiFrameTx), new PropertyMetadata(1, OnFrameNumsChanged));
        /// <summary>
        /// EnabledNetList holds the selectable channel names, and each new list is copied into
        /// every row by OnEnabledNetListChanged.
        /// </summary>
        public static readonly DependencyProperty EnabledNetListProperty = DependencyProperty.Register("EnabledNetList", typeof(ObservableCollection<string>), typeof(MultiFrameTx), new PropertyMetadata(null, OnEnabledNetListChanged));
        #endregion
        #region variable

        private int _frameNums = 1;
        /// <summary>
        /// These fields hold the row most recently read by Single_Click or Cycle_Click, and each
        /// click overwrites them before using them.
        /// </summary>
        private int _arbId;
        private byte _dlc = 8;
        private byte _b0;
        private byte _b1;
        private byte _b2;
        private byte _b3;
        private byte _b4;
        private byte _b5;
        private byte _b6;
        private byte _b7;
        private int _delayTime = 100;
        private int _count = 1;
        private EnumDefine.eNetWorkID _net = EnumDefine.eNetWorkID.NETID_INVALID;
        #endregion
        public MultiFrameTx()
        {
            InitializeComponent();            
            // The initial rows are built from Nums, which is 1 here, without going through
            // OnFrameNumsChanged, so this constructor does not fill EnabledNetList.
            MessageCol = new ObservableCollection<MessageInfo>();
            for (int i = 0; i < Nums; i++)
            {
                MessageInfo msg = new MessageInfo();
                msg.CurrentIndex = i;
                MessageCol.Add(msg);
            }
            
            this.DataContext = this;

        }
        
        #region Property
        /// <summary>
        /// Nums keeps its own copy in _frameNums and pushes it into FrameNums. The getter reads the
        /// field, so a value set directly on FrameNums, for example by a binding, is not seen
        /// through Nums.
        /// </summary>
        public int Nums
        {
            set
            {
                this._frameNums =value;
                this.SetValue(FrameNumsProperty, _frameNums);
            }
            get
            {
                return this._frameNums;
            }
        }
        private static void OnFrameNumsChanged(DependencyObject Obj, DependencyPropertyChangedEventArgs Args)
        {
            MultiFrameTx frametx = Obj as MultiFrameTx;
            if (frametx != null)
            {
                int tNum = (int)Args.NewValue;
                int cNum = frametx.MessageCol.Count;
                if (tNum > cNum)
                {
                    for (int i = cNum; i < tNum; i++)
                    {
                        MessageInfo temMsg = new MessageInfo();
                        temMsg.CurrentIndex = i;
                        // New rows take Net and ArbId from the last row that existed before
                        // growing. Going from 2 to 4 rows copies row 1's values into rows 2 and 3,
                        // and growing from zero rows leaves the defaults.
                        if (cNum > 0)
                        {
                            temMsg.Net = frametx.MessageCol[cNum - 1].Net;
                            temMsg.ArbId = frametx.MessageCol[cNum - 1].ArbId;
                        }
                        frametx.MessageCol.Add(temMsg);
                    }
                }
                else if (tNum < cNum)
                {
                    // Rows are removed from the end, and the i > 0 test stops at an empty list.
                    // For example, going from 4 to 2 removes index 3 and then index 2, and a
                    // target of 0 or less clears every row.
                    for (int i = cNum; i > tNum && i > 0; i--)
                    {
                        frametx.MessageCol.RemoveAt(i - 1);
                    }
                }
                // Every resize rebuilds the channel list from the configured devices and assigns
                // it through the property. Because the list is a new instance,
                // OnEnabledNetListChanged always runs and updates every row, including the new
                // ones.
                frametx.EnabledNetList = MultiFrameTx.ChanCreate();//使用set属性
            }
        }
        //绑定到此用户ctrl之外的数据列表
        public ObservableCollection<MessageInfo> MessageCol
        {
            set;
            get;
        }
        #endregion

        private void FrameNums_TextChanged(object sender, TextChangedEventArgs e)
        {
            int rel = 1;
            // TryParse sets rel to 0 on failure, so empty text, non-numeric text and 0 all give
            // one row. Any other number, including a negative one, goes to Nums.
            if (int.TryParse(frameNums.Text,out rel))
            {
                rel = int.Parse(frameNums.Text);
            }
            if (rel != 0)
            {
                Nums=rel;
            }
            else
            {
                Nums = 1;
            }

        }
        #region Property EnabledNetList
        //EnabledNetList属性，帧通道可选列表，绑定此用户ctrl之外的数据列表
        public ObservableCollection<string> EnabledNetList//其与MessageInfo中可供选择的通道相同
        {
            get
            {
                return (ObservableCollection<string>)GetValue(EnabledNetListProperty);
            }
            set
            {
                this.SetValue(EnabledNetListProperty, value);
            }
        }
        //tx框通道框可选项范围发生改变事件
        private static void OnEnabledNetListChanged(DependencyObject Obj, DependencyPropertyChangedEventArgs Args)
        {
            MultiFrameTx frametx = Obj as MultiFrameTx;
            if (frametx != null)
            {
                foreach (MessageInfo msg in frametx.MessageCol)
                {
                    msg.EnabledNetList = (Args.NewValue as ObservableCollection<string>);
                    // A row whose ChanNet is no longer offered falls back to the first channel;
                    // when the list is empty, the row keeps its old value.
                    if (msg.EnabledNetList.Count > 0 && !msg.EnabledNetList.Contains(msg.ChanNet))
                    {
                        msg.ChanNet = msg.EnabledNetList[0];
                    }
                }
            }

        }
        #endregion
        private void Single_Click(object sender, RoutedEventArgs e)
        {
            // Tag holds, as text, the index of the button's row in MessageCol.
            int index = int.Parse((sender as Button).Tag.ToString());
            // Rows without a configured channel are not sent; the channel gives the device and
            // its network.
            DefinitionCurChann chann;
            if (MessageCol[index].ChanNet != null && FireConfigMode.instance.DeFCuDevi.TryGetValue(MessageCol[index].ChanNet, out chann))
            {
                StructDefine.icsSpyMessage sMsg = new StructDefine.icsSpyMessage();
                // A channel name containing LIN sends on the device's LIN network, and any other
                // name sends on its CAN network.
                _net = MessageCol[index].ChanNet.Contains("LIN") ? chann.CurLinNetWorkID : chann.CurCanNetWorkID;
                sMsg.NetworkID = (byte)_net;
                _arbId = MessageCol[index].ArbId;
                sMsg.ArbIDOrHeader = _arbId;
                _dlc = MessageCol[index].Dlc;
                sMsg.NumberBytesData = _dlc;

                Byte[] Data = new byte[8];

                _b0 = MessageCol[index].B0;
                Data[0] = _b0;
                sMsg.Data1 = _b0;

                _b1 = MessageCol[index].B1;
                Data[1] = _b1;
                sMsg.Data2 = _b1;

                _b2 = MessageCol[index].B2;
                Data[2] = _b2;
                sMsg.Data3 = _b2;

                _b3 = MessageCol[index].B3;
                Data[3] = _b3;
                sMsg.Data4 = _b3;

                _b4 = MessageCol[index].B4;
                Data[4] = _b4;
                sMsg.Data5 = _b4;

                _b5 = MessageCol[index].B5;
                Data[5] = _b5;
                sMsg.Data6 = _b5;

                _b6 = MessageCol[index].B6;
                Data[6] = _b6;
                sMsg.Data7 = _b6;

                _b7 = MessageCol[index].B7;
                Data[7] = _b7;
                sMsg.Data8 = _b7;

                _delayTime = MessageCol[index].DelayTime;
                _count = MessageCol[index].Count;
                string sendMessageString = "";
                for (int k = 0; k < _dlc; k++)
                {
                    sendMessageString += Data[k].ToString("X").PadLeft(2, '0') + "  ";
                }
                // The sends run inside the click handler, which sleeps DelayTime milliseconds
                // after each one. With Count 5 and DelayTime 100, the handler returns after about
                // half a second.
                for (int i = 0; i < _count; i++)
                {
                    DateTime txTime = DateTime.Now;
                    // The LIN flag given to TxMessages follows the name of the network ID chosen
                    // above.
                    if (_net.ToString().Contains("LIN"))
                    {
                        chann._cd.CurDevice.TxMessages(sMsg, 1, true, _net);
                    }
                    else
                        chann._cd.CurDevice.TxMessages(sMsg, 1, false, _net);
                    string txtMsgTime = "(" + txTime.ToString("yyyy-MM-dd hh:mm:ss:fff") + ")";                    
                    System.Threading.Thread.Sleep(_delayTime);
                }

            }
        }


        #region
        /// <summary>
        /// Lists the keys of the configured device map in its enumeration order; a null map gives
        /// an empty list.
        /// </summary>
        public static ObservableCollection<string> ChanCreate()
        {
            ObservableCollection<String> _stringChan = new ObservableCollection<string>();
            if (FireConfigMode.instance.DeFCuDevi != null)
            {
                foreach (var item in FireConfigMode.instance.DeFCuDevi)
                {

                    String t = item.Key;
                    _stringChan.Add(t);
                }
            }
            return _stringChan;
        }
        #endregion



        private void Cycle_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            int index = int.Parse(button.Tag.ToString());
            // _net is read from the row's Net, while the periodic send below uses the row's
            // ChanNet.
            _net = MessageCol[index].Net;

            _arbId = MessageCol[index].ArbId;
            _dlc = MessageCol[index].Dlc;
            _b0 = MessageCol[index].B0;
            _b1 = MessageCol[index].B1;
            _b2 = MessageCol[index].B2;
            _b3 = MessageCol[index].B3;
            _b4 = MessageCol[index].B4;
            _b5 = MessageCol[index].B5;
            _b6 = MessageCol[index].B6;
            _b7 = MessageCol[index].B7;
            _delayTime = MessageCol[index].DelayTime;
            _count = MessageCol[index].Count;

            // The button text serves as the state. When it reads 停止, the row's periodic message is
            // stopped by its current ArbId and the text is reset; otherwise sending starts and the
            // text switches to 停止.
            if (button.Content.ToString() == "停止")
            {
                NeoDeviceManager.instance.StopPeriodMessage(_arbId);
                button.Content = "周期发送";
            }
            else
            {
                // The period is DelayTime, on the channel the row selects.
                NeoDeviceManager.instance.StartPeriodMessageString(_arbId, MessageCol[index].ToContString(), _delayTime, true, true, MessageCol[index].ChanNet);
                button.Content = "停止";
            }

        }

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            // The change goes through Nums, so OnFrameNumsChanged adds one row.
            Nums += 1;
        }

        private void Del_Click(object sender, RoutedEventArgs e)
        {
            // Unlike typed text, which maps 0 to one row, this button can take the count down to
            // zero rows.
            if(Nums>0)
            {
                Nums -= 1;
            }
        }
    }
}
