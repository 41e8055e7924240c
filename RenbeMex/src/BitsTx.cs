/*
 * Provides a WPF control that edits a frame payload bit by bit and sends it once or periodically
 * through ObneVan device objects. The bits live in BitItems, where index 0 is the top bit of the
 * first byte. Multi-bindings fold those bits into Byte0..Byte7 and, when Dlc is above 8, into
 * MoreByte, while the per-signal input controls built from SignalItems write into the same bits.
 * Changes to the bytes or the net go through static property callbacks, which rewrite matching LIN
 * schedule entries and, while periodic sending is on, call StartPeriodMessage again.
 * OnApplyTemplate hooks the template's buttons, loads the padding bytes, and only then builds the
 * extra bits and the signal rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Threading;
using DbcSignal = WpfClassLibrary.DataModel.DbcSignal;

namespace RenbeMex
{
    /// <summary>
    /// State is shared between the template's toggle buttons, the dependency property callbacks and
    /// the signal-building worker thread; _isPeriodTxStart is the only instance field that records
    /// sending state.
    /// </summary>
    public class BitsTx : Control
    {
        #region 构造函数
        /// <summary>
        /// Fills BitItems with 64 false bits before any binding is made, so every index 0..63 that
        /// the byte bindings address already exists.
        /// </summary>
        public BitsTx()
        {
            BitItems = new ObservableCollection<bool>();
            for (int i = 0; i < 64; i++)
            {
                BitItems.Add(false);
            }
            // Byte0..Byte7 follow the edited bits: byte k is BitItems[8k..8k+7], top bit first.
            DependencyProperty[] bytes = { Byte0Property, Byte1Property, Byte2Property, Byte3Property, Byte4Property, Byte5Property, Byte6Property, Byte7Property };
            for (int k = 0; k < 8; k++)
            {
                MultiBinding byteBinding = new MultiBinding { Mode = BindingMode.TwoWay, Converter = DefaultResource.kByteBitConverter };
                for (int j = 0; j < 8; j++)
                {
                    // The order of Bindings is the order the converter receives values, so byte k
                    // reads indices 8k through 8k+7 ascending; for example, byte 1 reads
                    // BitItems[8] to BitItems[15].
                    byteBinding.Bindings.Add(new Binding(String.Format("BitItems[{0}]", 8 * k + j)) { Source = this });
                }
                // Because the binding is two-way, setting a ByteN property also writes back into
                // the bits through the converter, and every byte change runs OnByteChanged.
                this.SetBinding(bytes[k], byteBinding);
            }
        }
        /// <summary>
        /// Splits a byte into eight flags with index 0 holding the most significant bit, the same
        /// order BitItems uses within a byte; for example, 0xA0 gives true, false, true, then five
        /// false.
        /// </summary>
        public static bool[] getBooleanArray(byte b)
        {
            bool[] array = new bool[8];
            // Filling from index 7 downward while shifting right puts the least significant bit at
            // the last index.
            for (int i = 7; i >= 0; --i)
            {
                array[i] = (b & 1) == 1;
                b >>= 1;
            }
            return array;
        }
        #endregion
        #region 依赖属性

        /// <summary>
        /// Registered in the static constructor. Dlc, the byte properties, MoreByte and Period keep
        /// private identifiers, although their CLR wrappers below are public.
        /// </summary>
        public static readonly DependencyProperty DeviceProperty;
        public static readonly DependencyProperty MessageNameProperty;
        public static readonly DependencyProperty MessageNetProperty;
        public static readonly DependencyProperty MessageBelong1Property;
        public static readonly DependencyProperty IsLinSlaverProperty;
        public static readonly DependencyProperty MessagePaddingValueProperty;

        public static readonly DependencyProperty SignalItemsProperty;
        public static readonly DependencyProperty ArbIdProperty;

        private static readonly DependencyProperty DlcProperty;
        private static readonly DependencyProperty Byte0Property;
        private static readonly DependencyProperty Byte1Property;
        private static readonly DependencyProperty Byte2Property;
        private static readonly DependencyProperty Byte3Property;
        private static readonly DependencyProperty Byte4Property;
        private static readonly DependencyProperty Byte5Property;
        private static readonly DependencyProperty Byte6Property;
        private static readonly DependencyProperty Byte7Property;
        private static readonly DependencyProperty MoreByteProperty;
        public static readonly DependencyProperty IsCANFDProperty;
        public static readonly DependencyProperty FDSwitchProperty;
        private static readonly DependencyProperty PeriodProperty;
        public static readonly DependencyProperty BitItemsProperty;

        /// <summary>
        /// Set when the period toggle is checked and cleared when it is unchecked; the byte,
        /// MoreByte and net callbacks read it to decide whether to call StartPeriodMessage again
        /// with the new data.
        /// </summary>
        private bool _isPeriodTxStart;

        static BitsTx()
        {
            DeviceProperty = DependencyProperty.Register("Device", typeof(ObneVan.FendarenNeoDevice), typeof(BitsTx));
            MessageNameProperty = DependencyProperty.Register("MessageName", typeof(string), typeof(BitsTx));
            // A net change runs OnNetChanged, which can rewrite LIN schedule entries for this
            // ArbId.
            MessageNetProperty = DependencyProperty.Register("MessageNet", typeof(ObneVan.EnumDefine.eNetWorkID), typeof(BitsTx), new PropertyMetadata(default(ObneVan.EnumDefine.eNetWorkID), new PropertyChangedCallback(OnNetChanged)));
            // The default DBC1 matches none of the LDF1..LDF4 checks used by the schedule updates,
            // so those updates do nothing until this holds an LDF name.
            MessageBelong1Property = DependencyProperty.Register("MessageBelong1", typeof(string), typeof(BitsTx), new PropertyMetadata("DBC1", OnMessageBelongChanged));
            IsLinSlaverProperty = DependencyProperty.Register("IsLinSlaver", typeof(bool), typeof(BitsTx));
            MessagePaddingValueProperty = DependencyProperty.Register("MessagePaddingValue", typeof(string), typeof(BitsTx));

            SignalItemsProperty = DependencyProperty.Register("SignalItems", typeof(Dictionary<string, DbcSignal>), typeof(BitsTx));
            ArbIdProperty = DependencyProperty.Register("ArbId", typeof(int), typeof(BitsTx), new PropertyMetadata(0));

            // Dlc defaults to 8. _AddControls adds extra bits only when it is above 8, and
            // OnSingleFrameTx packs extra bytes from index 8 up to Dlc - 1.
            DlcProperty = DependencyProperty.Register("Dlc", typeof(byte), typeof(BitsTx), new PropertyMetadata((byte)8));

            // All eight byte properties share OnByteChanged, so a bit edit that alters one byte
            // runs the callback for that byte.
            Byte0Property = DependencyProperty.Register("Byte0", typeof(byte), typeof(BitsTx), new PropertyMetadata((byte)0, OnByteChanged));
            Byte1Property = DependencyProperty.Register("Byte1", typeof(byte), typeof(BitsTx), new PropertyMetadata((byte)0, OnByteChanged));
            Byte2Property = DependencyProperty.Register("Byte2", typeof(byte), typeof(BitsTx), new PropertyMetadata((byte)0, OnByteChanged));
            Byte3Property = DependencyProperty.Register("Byte3", typeof(byte), typeof(BitsTx), new PropertyMetadata((byte)0, OnByteChanged));
            Byte4Property = DependencyProperty.Register("Byte4", typeof(byte), typeof(BitsTx), new PropertyMetadata((byte)0, OnByteChanged));
            Byte5Property = DependencyProperty.Register("Byte5", typeof(byte), typeof(BitsTx), new PropertyMetadata((byte)0, OnByteChanged));
            Byte6Property = DependencyProperty.Register("Byte6", typeof(byte), typeof(BitsTx), new PropertyMetadata((byte)0, OnByteChanged));
            Byte7Property = DependencyProperty.Register("Byte7", typeof(byte), typeof(BitsTx), new PropertyMetadata((byte)0, OnByteChanged));
            // The default array is one instance held in the metadata and shared by every BitsTx
            // that has not set MoreByte; it is also what _AddControls passes as converter
            // parameter when no value was set.
            MoreByteProperty = DependencyProperty.Register("MoreByte", typeof(byte[]), typeof(BitsTx), new PropertyMetadata(new byte[3], OnMoreByteChanged));

            IsCANFDProperty = DependencyProperty.Register("IsCANFD", typeof(bool), typeof(BitsTx), new PropertyMetadata(false));
            FDSwitchProperty = DependencyProperty.Register("FDSwitch", typeof(bool), typeof(BitsTx), new PropertyMetadata(false));
            PeriodProperty = DependencyProperty.Register("Period", typeof(int), typeof(BitsTx), new PropertyMetadata(0));

            BitItemsProperty = DependencyProperty.Register("BitItems", typeof(ObservableCollection<bool>), typeof(BitsTx));

            // Commands are created here, once for the type, not for each instance.
            InitializeCommands();

            // Makes the control use the default style keyed by BitsTx, whose template supplies the
            // parts that OnApplyTemplate looks up.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(BitsTx), new FrameworkPropertyMetadata(typeof(BitsTx)));
        }

        /// <summary>
        /// Creates the single-frame command and binds it at class level, so any BitsTx that
        /// receives it runs OnSingleFrameTx on itself.
        /// </summary>
        private static void InitializeCommands()
        {
            //TxButton command
            SingleFrameTxCommand = new RoutedCommand("SingleFrameTxCommand", typeof(TxButton));

            // Register CommandBinding
            CommandManager.RegisterClassCommandBinding(typeof(BitsTx), new CommandBinding(SingleFrameTxCommand, OnSingleFrameTxCommand));
        }


        /// <summary>
        /// Each part is optional. A missing toggle button is skipped, and its handlers are then
        /// never attached.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ToggleButton PeriodTxButton = Template.FindName("Part_PeriodButton", this) as ToggleButton;
            if (PeriodTxButton != null)
            {
                PeriodTxButton.Checked += PeriodTxButton_Checked;
                PeriodTxButton.Unchecked += PeriodTxButton_UnChecked;
            }
            ToggleButton noSendButton = Template.FindName("NoSendButton", this) as ToggleButton;
            if (noSendButton != null)
            {
                noSendButton.Checked += NoSendButton_Checked;
                noSendButton.Unchecked += NoSendButton_UnChecked;
            }
            // The padding is read as eight space-separated hex bytes. Any other token count leaves
            // the bits unchanged, and a token that is not hex or is above FF makes Convert.ToByte
            // throw.
            if (this.MessagePaddingValue != null)
            {
                String[] datas = this.MessagePaddingValue.Split(' ');
                if (datas.Length == 8)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        // Each bit written here goes through the byte bindings; for example, a
                        // padding starting "FF" sets BitItems[0..7], and each write can update
                        // Byte0 and run OnByteChanged.
                        byte data = Convert.ToByte(datas[i],16);
                        bool[] bitdatas = getBooleanArray(data);
                        for(int j=0;j<8;j++)
                        {
                            BitItems[i * 8+j] = bitdatas[j];
                        }
                    }
                }
            }
            // Runs last, so the template child PART_GdMain that it fills already exists.
            _AddControls();
        }

        /// <summary>
        /// Counts the digits after the point in the invariant-culture text. For example, 0.05 gives
        /// "0.05" with the point at index 1 and length 4, so 2; a whole number such as 1 has no
        /// point and gives 0.
        /// </summary>
        private int _GetDecimalPlaces(decimal Number)
        {
            string ss = Number.ToString(System.Globalization.CultureInfo.InvariantCulture);
            int pointIndex = ss.IndexOf('.');
            return pointIndex < 0 ? 0 : ss.Length - pointIndex - 1;
        }

        /// <summary>
        /// Captured when the instance is created, so it belongs to the creating thread; the worker
        /// in _AddControls uses it to create controls on that thread.
        /// </summary>
        private readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;
        /// <summary>
        /// Extends the bit store past 64 bits when Dlc requires it, then creates one labelled input
        /// per signal that writes into the bits.
        /// </summary>
        private void _AddControls()
        {
            // Above 8 bytes, bits 64..Dlc*8-1 are appended; for example, Dlc 12 adds indices
            // 64..95, which is 32 bits for bytes 8..11.
            if (this.Dlc > 8)
            {
                int i;
                for (i = 8 * 8; i < this.Dlc * 8; ++i )
                {
                    this.BitItems.Add(false);
                }
                // The extra bits feed MoreByte through a two-way binding, and the current MoreByte
                // array is passed as the converter parameter.
                MultiBinding multiBinding = new MultiBinding();
                multiBinding.Mode = BindingMode.TwoWay;
                multiBinding.ConverterParameter = this.MoreByte;
                multiBinding.Converter = DefaultResource.kBitByteArrayConverter;
                // The bound range, 64 up to 64 + (Dlc - 8) * 8, equals the range just appended.
                for (i = 8 * 8; i < 8 * 8 + (this.Dlc - 8) * 8; i++)
                {
                     String path = String.Format("BitItems[{0}]", i);
                     multiBinding.Bindings.Add(new Binding(path) { Source = this });
                 }
                this.SetBinding(BitsTx.MoreByteProperty, multiBinding);
            }

            // Signal rows are built only when SignalItems was set before the template was applied.
            // SignalItems has no change callback, so setting it later builds nothing.
            if (this.SignalItems != null)
            {
                Dictionary<String, DbcSignal> signalItems = this.SignalItems;

                // The bindings are prepared on a new thread, and each row is created through
                // _dispatcher. Invoke blocks the worker until that row is added, so rows appear
                // one at a time in the dictionary's enumeration order.
                Thread AddControlThread = new Thread(delegate() {
                    int curIndex = 0;
                      foreach (DbcSignal signal in signalItems.Values)
                      {
                          //External Start
                          String start = (7 - signal.StartBit % 8 + 8 * (signal.StartBit / 8)).ToString();
                          // ByteOrderFlag sets this label suffix and also chooses the bit walk
                          // below.
                          String order = signal.ByteOrderFlag ? "M" : "I";
                          MultiBinding multiBinding = new MultiBinding();
                          // With OneWayToSource the input control writes into the bits, but later
                          // bit edits do not refresh the control.
                          multiBinding.Mode = BindingMode.OneWayToSource;
                          //Converter
                          if (signal.ValueItems.Count > 0)
                          {
                              // A signal with value items gets the combo converter, and any other
                              // signal gets the numeric one; both receive the signal itself as
                              // converter parameter.
                              multiBinding.Converter = DefaultResource.kBitComboConverter;
                          }
                          else
                          {
                              multiBinding.Converter = DefaultResource.kBitNumericConverter;
                          }
                          multiBinding.ConverterParameter = signal;
                          // Each write from the control to the bits waits until the input has been
                          // unchanged for 350 ms.
                          multiBinding.Delay = 350;
                          //Construct binding by signal.SignalSize
                          if (signal.ByteOrderFlag)
                          {
                              // With ByteOrderFlag set, the signal is one contiguous run from
                              // StartBit + SignalSize - 1 down to StartBit; for example, StartBit
                              // 8 with size 4 gives 11, 10, 9, 8.
                              for (int i = signal.StartBit + signal.SignalSize - 1; i >= signal.StartBit; --i)
                              {
                                  String path = String.Format("BitItems[{0}]", i);
                                  multiBinding.Bindings.Add(new Binding(path) { Source = this });
                              }
                          }
                          else
                          {
                              // Otherwise the walk moves down toward the top of each byte. On a
                              // byte's first index (j % 8 == 0) it jumps 15 ahead to the last
                              // index of the next byte. For example, StartBit 13 with size 10
                              // gives 13, 12, 11, 10, 9, 8, 23, 22, 21, 20.
                              for (int i = 0, j = signal.StartBit; i < signal.SignalSize; ++i)
                              {
                                  String path = String.Format("BitItems[{0}]", j);
                                  multiBinding.Bindings.Add(new Binding(path) { Source = this });
                                  if (j % 8 == 0)
                                      j += 15;
                                  else
                                      j -= 1;
                              }
                          }
                          // Control creation and grid placement run on the dispatcher's thread.
                          // The captured curIndex cannot change meanwhile, because Invoke is
                          // synchronous.
                          this._dispatcher.Invoke(delegate
                          {
                              //panel
                              var panel = GetTemplateChild("PART_GdMain") as Grid;
                              var stackPanel = new StackPanel();
                              stackPanel.Orientation = Orientation.Horizontal;
                              stackPanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                              stackPanel.Margin = DefaultResource.kDefaultPanelThickness;
                              // Signal n goes to row n / 3 and column n % 3; for example, index 4
                              // lands at row 1, column 1.
                              stackPanel.SetValue(Grid.RowProperty, curIndex / 3);
                              stackPanel.SetValue(Grid.ColumnProperty, curIndex % 3);
                              var txtBlock = new TextBlock();
                              // The label reads name(start,size)_order; for example, signal S with
                              // StartBit 10, size 4 and the flag set shows "S(13,4)_M ".
                              txtBlock.Text = signal.SignalName + "(" + start + "," + signal.SignalSize + ")_" + order + " ";
                              stackPanel.Children.Add(txtBlock);
                              //Combox
                              if (signal.ValueItems.Count > 0)
                              {
                                  // Value items are shown by their Description property.
                                  var combox = new ComboBox();
                                  combox.ItemsSource = signal.ValueItems;
                                  combox.DisplayMemberPath = "Description";
                                  combox.Width = 125;
                                  combox.SetBinding(Selector.SelectedItemProperty, multiBinding);
                                  // Selecting index 0 after SetBinding lets the OneWayToSource
                                  // binding carry the first item into the bits.
                                  combox.SelectedIndex = 0;
                                  stackPanel.Children.Add(combox);
                              }
                              else
                              {
                                  var numeric = new NumericEntry();
                                  numeric.Minimum = signal.Offset;
                                  // When Offset and Maximum are both 0, the signal is treated as a
                                  // raw unsigned field. Maximum becomes (2L << (SignalSize - 1)) -
                                  // 1, which is 2^SignalSize - 1; for example, size 8 gives 256 -
                                  // 1 = 255.
                                  if (signal.Offset == 0 && signal.Maximum == 0)
                                  {
                                      numeric.Maximum = (2L << (signal.SignalSize - 1)) - 1;
                                  }
                                  else
                                  {
                                      numeric.Maximum = signal.Maximum;
                                  }
                                  // The step equals Factor. In the non-raw case the decimal places
                                  // follow it, so a factor of 0.1 allows one decimal.
                                  numeric.Change = signal.Factor;
                                  numeric.Value = signal.Offset;
                                  if (signal.Offset == 0 && signal.Maximum == 0)
                                  {
                                      numeric.DecimalPlaces = 0;
                                  }
                                  else
                                  {
                                      numeric.DecimalPlaces = this._GetDecimalPlaces((decimal)signal.Factor);
                                  }
                                  numeric.SetBinding(NumericEntry.ValueProperty, multiBinding);
                                  // Value is set both before and after SetBinding; this later
                                  // assignment is the one made while the binding is attached.
                                  numeric.Value = signal.Offset;
                                  stackPanel.Children.Add(numeric);
                                  txtBlock = new TextBlock();
                                  txtBlock.Text = " " + signal.Unit;
                                  stackPanel.Children.Add(txtBlock);
                              }
                              panel.Children.Add(stackPanel);
                              return;
                          });
                          curIndex++;
                        // At most 60 signals get rows, which is 20 rows of three; the remaining
                        // values in SignalItems are not shown.
                        if(curIndex>=60)
                        {
                            break;
                        }
                      }
                });
                // Start returns at once, so OnApplyTemplate finishes before the signal rows
                // appear.
                AddControlThread.Start();
        
            }
        }
        #endregion

        #region 初始化属性

        /// <summary>
        /// 设备
        /// </summary>
        [System.ComponentModel.Category("BitsTx")]
        public ObneVan.FendarenNeoDevice Device
        {
            // When Device is null, the single-frame command does nothing.
            get { return (ObneVan.FendarenNeoDevice)GetValue(DeviceProperty); }
            set { SetValue(DeviceProperty, value); }
        }

        /// <summary>
        /// 消息名称
        /// </summary>
        [System.ComponentModel.Category("BitsTx")]
        public String MessageName
        {
            get { return (String)GetValue(MessageNameProperty); }
            set { SetValue(MessageNameProperty, value); }
        }
        [System.ComponentModel.Category("BitsTx")]
        public ObneVan.EnumDefine.eNetWorkID MessageNet
        {
            // Every callback and send path checks whether this value's enum name starts with LIN
            // to choose schedule handling.
            get { return (ObneVan.EnumDefine.eNetWorkID)GetValue(MessageNetProperty); }
            set { SetValue(MessageNetProperty, value); }
        }
        [System.ComponentModel.Category("BitsTx")]
        public String MessageBelong1
        {
            // Compared with LDF1..LDF4 to choose which schedule name list a schedule key must be
            // in.
            get { return (String)GetValue(MessageBelong1Property); }
            set { SetValue(MessageBelong1Property, value); }
        }

        [System.ComponentModel.Category("BitsTx")]
        public Boolean IsLinSlaver
        {
            get { return (Boolean)GetValue(IsLinSlaverProperty); }
            set { SetValue(IsLinSlaverProperty, value); }
        }
        [System.ComponentModel.Category("BitsTx")]
        public String MessagePaddingValue
        {
            // Read only in OnApplyTemplate; setting it afterwards does not change the bits.
            get { return (String)GetValue(MessagePaddingValueProperty); }
            set { SetValue(MessagePaddingValueProperty, value); }
        }
        /// <summary>
        /// 信号组对应的
        /// </summary>
        [System.ComponentModel.Category("BitsTx")]
        public Dictionary<String, DbcSignal> SignalItems
        {
            // Only the values are enumerated, and the keys are not used here.
            get { return (Dictionary<String, DbcSignal>)GetValue(SignalItemsProperty); }
            set { SetValue(SignalItemsProperty, value); }
        }

        /// <summary>
        /// 标识Id
        /// </summary>
        [System.ComponentModel.Category("BitsTx")]
        public int ArbId
        {
            // Matched against MessageInfo.ArbId to find schedule entries, and passed as the key to
            // StartPeriodMessage and StopPeriodMessage.
            get { return (int)GetValue(ArbIdProperty); }
            set { SetValue(ArbIdProperty, value); }
        }

        [System.ComponentModel.Category("BitsTx")]
        public Byte Dlc
        {
            // A byte count. Values above 8 add bits and extra bytes; values below 8 still send the
            // eight bytes from Byte0..Byte7.
            get { return (Byte)GetValue(DlcProperty); }
            set { SetValue(DlcProperty, value); }
        }

        [System.ComponentModel.Category("BitsTx")]
        public Byte Byte0
        {
            get { return (Byte)GetValue(Byte0Property); }
            set { SetValue(Byte0Property, value); }
        }

        [System.ComponentModel.Category("BitsTx")]
        public Byte Byte1
        {
            get { return (Byte)GetValue(Byte1Property); }
            set { SetValue(Byte1Property, value); }
        }

        [System.ComponentModel.Category("BitsTx")]
        public Byte Byte2
        {
            get { return (Byte)GetValue(Byte2Property); }
            set { SetValue(Byte2Property, value); }
        }

        [System.ComponentModel.Category("BitsTx")]
        public Byte Byte3
        {
            get { return (Byte)GetValue(Byte3Property); }
            set { SetValue(Byte3Property, value); }
        }

        [System.ComponentModel.Category("BitsTx")]
        public Byte Byte4
        {
            get { return (Byte)GetValue(Byte4Property); }
            set { SetValue(Byte4Property, value); }
        }

        [System.ComponentModel.Category("BitsTx")]
        public Byte Byte5
        {
            get { return (Byte)GetValue(Byte5Property); }
            set { SetValue(Byte5Property, value); }
        }

        [System.ComponentModel.Category("BitsTx")]
        public Byte Byte6
        {
            get { return (Byte)GetValue(Byte6Property); }
            set { SetValue(Byte6Property, value); }
        }

        [System.ComponentModel.Category("BitsTx")]
        public Byte Byte7
        {
            get { return (Byte)GetValue(Byte7Property); }
            set { SetValue(Byte7Property, value); }
        }

        [System.ComponentModel.Category("BitsTx")]
        public Byte[] MoreByte
        {
            // Filled through the two-way binding to bits 64 and up that _AddControls creates when
            // Dlc is above 8.
            get { return (Byte[])GetValue(MoreByteProperty); }
            set { SetValue(MoreByteProperty, value); }
        }

        /// <summary>
        /// Runs when the bytes past the eighth change, through the binding that _AddControls sets
        /// up.
        /// </summary>
        private static void OnMoreByteChanged(DependencyObject Obj, DependencyPropertyChangedEventArgs Args)
        {
            BitsTx bitsTx = Obj as BitsTx;
            if (bitsTx != null)
            {
                var oldvalue = (byte[])Args.OldValue;
                var newvalue = (byte[])Args.NewValue;
                // The arrays are compared by reference, so a new array with equal contents still
                // counts as a change.
                if (oldvalue != newvalue)
                {
                    // On LIN nets every schedule entry with this ArbId, in any schedule and
                    // regardless of MessageBelong1, gets Byte0..Byte7 and the net. MoreByte itself
                    // is not copied, and nothing is pushed to the device here.
                    if (typeof(ObneVan.EnumDefine.eNetWorkID).GetEnumName(bitsTx.MessageNet).StartsWith("LIN"))
                    {
                        foreach (var scheduleList in ObneVan.NeoDeviceManager.instance.Dic_Schedules)
                        {
                            foreach (MessageInfo messageInfo in scheduleList.Value)
                            {
                                if (messageInfo.ArbId == bitsTx.ArbId)
                                {
                                    {
                                        messageInfo.B0 = bitsTx.Byte0;
                                        messageInfo.B1 = bitsTx.Byte1;
                                        messageInfo.B2 = bitsTx.Byte2;
                                        messageInfo.B3 = bitsTx.Byte3;
                                        messageInfo.B4 = bitsTx.Byte4;
                                        messageInfo.B5 = bitsTx.Byte5;
                                        messageInfo.B6 = bitsTx.Byte6;
                                        messageInfo.B7 = bitsTx.Byte7;
                                        messageInfo.Net = bitsTx.MessageNet;
                                    }
                                }
                            }
                        }
                    }
                    // While periodic sending is on, StartPeriodMessage is called again with the
                    // full current payload, including MoreByte.
                    if (bitsTx._isPeriodTxStart)
                    {
                        bool IsUseScheduleConfig = false;
                        if (typeof(ObneVan.EnumDefine.eNetWorkID).GetEnumName(bitsTx.MessageNet).StartsWith("LIN"))
                        {
                            IsUseScheduleConfig = true;
                        }
                        ObneVan.NeoDeviceManager.instance.StartPeriodMessage(bitsTx.ArbId, bitsTx.Byte0, bitsTx.Byte1, bitsTx.Byte2,
                            bitsTx.Byte3, bitsTx.Byte4, bitsTx.Byte5, bitsTx.Byte6, bitsTx.Byte7, bitsTx.MoreByte,bitsTx.Dlc,
                            bitsTx.Period, IsUseScheduleConfig, true, bitsTx.MessageNet, bitsTx.IsCANFD, bitsTx.FDSwitch);
                    }
                }
            }
        }

        [System.ComponentModel.Category("BitsTx")]
        public Boolean IsCANFD
        {
            get { return (Boolean)GetValue(IsCANFDProperty); }
            set { SetValue(IsCANFDProperty, value); }
        }
        [System.ComponentModel.Category("BitsTx")]
        public Boolean FDSwitch
        {
            get { return (Boolean)GetValue(FDSwitchProperty); }
            set { SetValue(FDSwitchProperty, value); }
        }
        [System.ComponentModel.Category("BitsTx")]
        public int Period
        {
            get { return (int)GetValue(PeriodProperty); }
            set { SetValue(PeriodProperty, value); }
        }

        [System.ComponentModel.Category("BitsTx")]
        public ObservableCollection<bool> BitItems
        {
            // Holds 64 bits after construction, plus Dlc*8 - 64 more once _AddControls runs with
            // Dlc above 8.
            get { return (ObservableCollection<bool>)GetValue(BitItemsProperty); }
            set { SetValue(BitItemsProperty, value); }
        }
        #endregion
        #region 按钮命令
        /// <summary>
        /// Set once in InitializeCommands; a template element bound to it sends one frame.
        /// </summary>
        public static RoutedCommand SingleFrameTxCommand { get; set; }

        /// <summary>
        /// Class-level handler; Sender is the BitsTx that the command was routed to.
        /// </summary>
        protected static void OnSingleFrameTxCommand(object Sender, ExecutedRoutedEventArgs E)
        {
            var bitsTx = Sender as BitsTx;
            if (bitsTx != null)
            {
                bitsTx.OnSingleFrameTx();
            }
        }

        /// <summary>
        /// The first eight bytes come from Byte0..Byte7, and any further bytes up to Dlc are packed
        /// directly from BitItems.
        /// </summary>
        protected void OnSingleFrameTx()
        {
            if (this.Device != null)
            {
                var bytes = new List<Byte>(new Byte[] { this.Byte0, this.Byte1, this.Byte2, this.Byte3, this.Byte4, this.Byte5, this.Byte6, this.Byte7 });

                // Byte i is packed from bits 8i..8i+7, with the lower index as the higher bit. For
                // example, if only BitItems[64] is set, byte 8 is 0x80.
                for (int i = 8; i < this.Dlc; ++i)
                {
                    Byte b = 0;
                    for (int j = 7; j >= 0; --j)
                    {
                        // Bit 8i + j is shifted left by 7 - j. The shifted values never overlap,
                        // so adding them gives the same result as OR-ing them.
                        b += (Byte)(Convert.ToByte(this.BitItems[j + 8 * i])<< (7-j));
                    }

                    bytes.Add(b);
                }
                byte[] myBytes;
           
                var sendBytes = bytes.ToArray();

                // Device.SingleTxHandle, when set, may rewrite the payload for this ArbId; if it
                // throws, the unmodified bytes are sent.
                if(this.Device.SingleTxHandle!=null)
                {
                    try
                    {
                        myBytes = this.Device.SingleTxHandle(this.ArbId, sendBytes);
                    }
                    catch(Exception)
                    {
                        myBytes = sendBytes; 
                    }
                }
                else
                {
                    myBytes = sendBytes; 
                }
                // The result must hold at least eight bytes. The first eight are passed by index,
                // and whatever follows them after RemoveRange(0, 8) travels as the extra bytes.
                var List_TxData = new List<Byte>(myBytes);
                List_TxData.RemoveRange(0, 8);
                var txMoreBytes = List_TxData.ToArray();
                bool IsUseScheduleConfig = false;
            
                    if (typeof(ObneVan.EnumDefine.eNetWorkID).GetEnumName(this.MessageNet).StartsWith("LIN"))
                    {
                        IsUseScheduleConfig = true;
                    }
                // The work item is queued before SetTxEvent is called, so the frame is already in
                // the queue when the event is set.
                this.Device.PushTxWork(new ObneVan.TxWorkArg(this.ArbId,
                           myBytes[0], myBytes[1], myBytes[2],
                          myBytes[3], myBytes[4], myBytes[5],
                          myBytes[6], myBytes[7], txMoreBytes, this.Dlc, IsUseScheduleConfig, this.MessageNet, this.IsCANFD, this.FDSwitch));
                this.Device.SetTxEvent();
            }
        }
        /// <summary>
        /// Starts periodic sending with the current payload and Period. IsUseScheduleConfig is true
        /// on LIN nets, and the argument after it is passed as the literal true.
        /// </summary>
        void PeriodTxButton_Checked(object sender, RoutedEventArgs e)
        {
            bool IsUseScheduleConfig = false;
            if (typeof(ObneVan.EnumDefine.eNetWorkID).GetEnumName(this.MessageNet).StartsWith("LIN"))
            {
                IsUseScheduleConfig = true;
            }
            ObneVan.NeoDeviceManager.instance.StartPeriodMessage(this.ArbId, this.Byte0, this.Byte1, this.Byte2,
                this.Byte3, this.Byte4, this.Byte5, this.Byte6, this.Byte7, this.MoreByte, this.Dlc, this.Period, IsUseScheduleConfig, true, this.MessageNet, this.IsCANFD, this.FDSwitch);

            // From here on, every byte, MoreByte or net change calls StartPeriodMessage again with
            // the new data.
            this._isPeriodTxStart = true;
        }

        void PeriodTxButton_UnChecked(object sender, RoutedEventArgs e)
        {
            // Stops by ArbId alone and clears the flag, so later edits no longer call
            // StartPeriodMessage.
            ObneVan.NeoDeviceManager.instance.StopPeriodMessage(this.ArbId);
            this._isPeriodTxStart = false;
        }
        /// <summary>
        /// Marks this ArbId as not sent in the schedules that belong to the LDF named by
        /// MessageBelong1, and stores the current Byte0..Byte7 in those entries.
        /// </summary>
        void NoSendButton_Checked(object sender, RoutedEventArgs e)
        {
            MessageInfo messageInfoTemp = null;
            foreach (var scheduleList in ObneVan.NeoDeviceManager.instance.Dic_Schedules)
            {
                // A schedule counts only if MessageBelong1 is one of LDF1..LDF4 and the schedule
                // key is in that LDF's name list; any other MessageBelong1, such as the default
                // DBC1, matches nothing.
                if ((this.MessageBelong1 == "LDF1" && ObneVan.NeoDeviceManager.instance.List_LDF1_ScheduleName.Contains(scheduleList.Key))
                    || (this.MessageBelong1 == "LDF2" && ObneVan.NeoDeviceManager.instance.List_LDF2_ScheduleName.Contains(scheduleList.Key))
                    || (this.MessageBelong1 == "LDF3" && ObneVan.NeoDeviceManager.instance.List_LDF3_ScheduleName.Contains(scheduleList.Key))
                || (this.MessageBelong1 == "LDF4" && ObneVan.NeoDeviceManager.instance.List_LDF4_ScheduleName.Contains(scheduleList.Key))
                    )
                {
                    foreach (MessageInfo messageInfo in scheduleList.Value)
                {
                        if (messageInfo.ArbId == this.ArbId)
                        {
                            {
                                messageInfo.B0 = this.Byte0;
                                messageInfo.B1 = this.Byte1;
                                messageInfo.B2 = this.Byte2;
                                messageInfo.B3 = this.Byte3;
                                messageInfo.B4 = this.Byte4;
                                messageInfo.B5 = this.Byte5;
                                messageInfo.B6 = this.Byte6;
                                messageInfo.B7 = this.Byte7;

                                messageInfo.IsnotSend = true;
                                // Each match is deep-copied, but messageInfoTemp keeps only the
                                // last one found, so a single entry reaches the device even when
                                // several schedules hold this ArbId.
                                messageInfoTemp = FendarenCommon.CopyHelper.DeepCopy(messageInfo);
                            }
                        }
                    }
                }
            }

            if (messageInfoTemp != null)
            {
                // Dlc 0 is set on the copy only; the schedule entries keep their own Dlc.
                messageInfoTemp.Dlc = 0;
                // A null CurDevice skips the push, although the schedule entries have already been
                // changed.
                ObneVan.NeoDeviceManager.instance.CurDevice?.fendarenSetLinScheduleMsgData(messageInfoTemp, this.MessageNet);
            }
        }

        /// <summary>
        /// Undoes NoSendButton_Checked: it clears IsnotSend on matching entries and pushes a copy
        /// of the last match, with its Dlc left as stored.
        /// </summary>
        void NoSendButton_UnChecked(object sender, RoutedEventArgs e)
        {
            MessageInfo messageInfoTemp = null;
            foreach (var scheduleList in ObneVan.NeoDeviceManager.instance.Dic_Schedules)
            {
                if ((this.MessageBelong1 == "LDF1" && ObneVan.NeoDeviceManager.instance.List_LDF1_ScheduleName.Contains(scheduleList.Key))
                    || (this.MessageBelong1 == "LDF2" && ObneVan.NeoDeviceManager.instance.List_LDF2_ScheduleName.Contains(scheduleList.Key))
                    || (this.MessageBelong1 == "LDF3" && ObneVan.NeoDeviceManager.instance.List_LDF3_ScheduleName.Contains(scheduleList.Key))
                || (this.MessageBelong1 == "LDF4" && ObneVan.NeoDeviceManager.instance.List_LDF4_ScheduleName.Contains(scheduleList.Key))
                    )
                {
                    foreach (MessageInfo messageInfo in scheduleList.Value)
                    {
                        if (messageInfo.ArbId == this.ArbId)
                        {
                            {
                                messageInfo.B0 = this.Byte0;
                                messageInfo.B1 = this.Byte1;
                                messageInfo.B2 = this.Byte2;
                                messageInfo.B3 = this.Byte3;
                                messageInfo.B4 = this.Byte4;
                                messageInfo.B5 = this.Byte5;
                                messageInfo.B6 = this.Byte6;
                                messageInfo.B7 = this.Byte7;

                                messageInfo.IsnotSend = false;
                                messageInfoTemp = FendarenCommon.CopyHelper.DeepCopy(messageInfo);
                            }
                        }
                    }
                }
            }

            if (messageInfoTemp != null)
            {
                ObneVan.NeoDeviceManager.instance.CurDevice?.fendarenSetLinScheduleMsgData(messageInfoTemp, this.MessageNet);
            }
        }

        /// <summary>
        /// Shared callback for Byte0..Byte7. On LIN nets it rewrites and pushes the matching
        /// schedule entries, and when periodic sending is on it calls StartPeriodMessage again.
        /// </summary>
        private static void OnByteChanged(DependencyObject Obj, DependencyPropertyChangedEventArgs Args)
        {
            BitsTx bitsTx = Obj as BitsTx;
            if (bitsTx != null)
            {
                var oldvalue = (byte)Args.OldValue;
                var newvalue = (byte)Args.NewValue;
                if (oldvalue != newvalue)
                {
                    if (typeof(ObneVan.EnumDefine.eNetWorkID).GetEnumName(bitsTx.MessageNet).StartsWith("LIN"))
                    {
                        byte[] newdata;
                        foreach (var scheduleList in ObneVan.NeoDeviceManager.instance.Dic_Schedules)
                        {
                            if ((bitsTx.MessageBelong1 == "LDF1" && ObneVan.NeoDeviceManager.instance.List_LDF1_ScheduleName.Contains(scheduleList.Key))
                        || (bitsTx.MessageBelong1 == "LDF2" && ObneVan.NeoDeviceManager.instance.List_LDF2_ScheduleName.Contains(scheduleList.Key))
                    || (bitsTx.MessageBelong1 == "LDF3" && ObneVan.NeoDeviceManager.instance.List_LDF3_ScheduleName.Contains(scheduleList.Key))
                || (bitsTx.MessageBelong1 == "LDF4" && ObneVan.NeoDeviceManager.instance.List_LDF4_ScheduleName.Contains(scheduleList.Key))
                )
                            {
                                foreach (MessageInfo messageInfo in scheduleList.Value)
                                {
                                    if (messageInfo.ArbId == bitsTx.ArbId)
                                    {
                                        {
                                            // The payload is rebuilt from all eight byte
                                            // properties, not only the one that changed, so each
                                            // entry gets the full current frame.
                                            newdata = new byte[] { bitsTx.Byte0, bitsTx.Byte1, bitsTx.Byte2,
                                            bitsTx.Byte3, bitsTx.Byte4, bitsTx.Byte5, bitsTx.Byte6, bitsTx.Byte7};
                                            // LinHandler_CRC, when set, may rewrite the eight
                                            // bytes for this ArbId; its result must have at least
                                            // eight bytes, because indices 0..7 are read.
                                            if (ObneVan.NeoDeviceManager.instance.LinHandler_CRC != null)
                                            {
                                                newdata = ObneVan.NeoDeviceManager.instance.LinHandler_CRC(messageInfo.ArbId, newdata);
                                            }

                                            messageInfo.B0 = newdata[0];
                                            messageInfo.B1 = newdata[1];
                                            messageInfo.B2 = newdata[2];
                                            messageInfo.B3 = newdata[3];
                                            messageInfo.B4 = newdata[4];
                                            messageInfo.B5 = newdata[5];
                                            messageInfo.B6 = newdata[6];
                                            messageInfo.B7 = newdata[7];

                                            messageInfo.Net = bitsTx.MessageNet;

                                            // Unlike the no-send handlers, this pushes the live
                                            // entry itself, once for each matching entry in each
                                            // matching schedule.
                                            ObneVan.NeoDeviceManager.instance.CurDevice?.fendarenSetLinScheduleMsgData(messageInfo, messageInfo.Net);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Same periodic call as in OnMoreByteChanged, so a byte edit and a MoreByte
                    // edit both resend the whole current payload.
                    if (bitsTx._isPeriodTxStart)
                    {
                        bool IsUseScheduleConfig = false;
                        if (typeof(ObneVan.EnumDefine.eNetWorkID).GetEnumName(bitsTx.MessageNet).StartsWith("LIN"))
                        {
                            IsUseScheduleConfig = true;
                        }
                        ObneVan.NeoDeviceManager.instance.StartPeriodMessage(bitsTx.ArbId, bitsTx.Byte0, bitsTx.Byte1, bitsTx.Byte2,
                            bitsTx.Byte3, bitsTx.Byte4, bitsTx.Byte5, bitsTx.Byte6, bitsTx.Byte7, bitsTx.MoreByte, bitsTx.Dlc, bitsTx.Period,
                            IsUseScheduleConfig, true, bitsTx.MessageNet, bitsTx.IsCANFD, bitsTx.FDSwitch);
                    }
                }
            }
        }

        /// <summary>
        /// Registered for MessageBelong1 but empty, so changing it does not re-sync any schedules;
        /// later handlers simply read the new value.
        /// </summary>
        private static void OnMessageBelongChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
        }
        private static void OnNetChanged(DependencyObject Obj, DependencyPropertyChangedEventArgs Args)
        {
            BitsTx bitsTx = Obj as BitsTx;
            if (bitsTx != null)
            {
                var oldvalue = (ObneVan.EnumDefine.eNetWorkID)Args.OldValue;
                var newvalue = (ObneVan.EnumDefine.eNetWorkID)Args.NewValue;
                if (oldvalue != newvalue)
                {
                    // When this callback runs, MessageNet already holds newvalue, so the LIN test
                    // applies to the new net. Switching from a LIN net to another net leaves the
                    // schedule entries as they were.
                    if (typeof(ObneVan.EnumDefine.eNetWorkID).GetEnumName(bitsTx.MessageNet).StartsWith("LIN"))
                    {                       
                        foreach (var scheduleList in ObneVan.NeoDeviceManager.instance.Dic_Schedules)
                        {
                            if ((bitsTx.MessageBelong1 == "LDF1" && ObneVan.NeoDeviceManager.instance.List_LDF1_ScheduleName.Contains(scheduleList.Key))
                            || (bitsTx.MessageBelong1 == "LDF2" && ObneVan.NeoDeviceManager.instance.List_LDF2_ScheduleName.Contains(scheduleList.Key))
                        || (bitsTx.MessageBelong1 == "LDF3" && ObneVan.NeoDeviceManager.instance.List_LDF3_ScheduleName.Contains(scheduleList.Key))
                    || (bitsTx.MessageBelong1 == "LDF4" && ObneVan.NeoDeviceManager.instance.List_LDF4_ScheduleName.Contains(scheduleList.Key))
                    )
                            {
                                foreach (MessageInfo messageInfo in scheduleList.Value)
                                {
                                    if (messageInfo.ArbId == bitsTx.ArbId)
                                    {
                                        {
                                            messageInfo.B0 = bitsTx.Byte0;
                                            messageInfo.B1 = bitsTx.Byte1;
                                            messageInfo.B2 = bitsTx.Byte2;
                                            messageInfo.B3 = bitsTx.Byte3;
                                            messageInfo.B4 = bitsTx.Byte4;
                                            messageInfo.B5 = bitsTx.Byte5;
                                            messageInfo.B6 = bitsTx.Byte6;
                                            messageInfo.B7 = bitsTx.Byte7;
                                            // Matching entries take the new net and are pushed to
                                            // the device with it.
                                            messageInfo.Net = newvalue;
                                            ObneVan.NeoDeviceManager.instance.CurDevice?.fendarenSetLinScheduleMsgData(messageInfo, messageInfo.Net);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (bitsTx._isPeriodTxStart)
                    {
                        bool IsUseScheduleConfig = false;
                        if (typeof(ObneVan.EnumDefine.eNetWorkID).GetEnumName(bitsTx.MessageNet).StartsWith("LIN"))
                        {
                            IsUseScheduleConfig = true;
                        }

                        // Passes newvalue, which equals MessageNet at this point.
                        ObneVan.NeoDeviceManager.instance.StartPeriodMessage(bitsTx.ArbId, bitsTx.Byte0, bitsTx.Byte1, bitsTx.Byte2,
                            bitsTx.Byte3, bitsTx.Byte4, bitsTx.Byte5, bitsTx.Byte6, bitsTx.Byte7, bitsTx.MoreByte, bitsTx.Dlc,
                            bitsTx.Period, IsUseScheduleConfig, true, newvalue, bitsTx.IsCANFD, bitsTx.FDSwitch);
                    }
                }
            }
        }
        #endregion
    }
}
