/*
 * Shows one received message as individual bits. Each of Byte0..Byte7 and MoreByte is bound to the
 * RxMessage stored under the control's ArbId in the shared static dictionary, and each change
 * callback writes that byte's bits, most significant first, into the BitItems collection. When the
 * template is applied, _AddControls grows BitItems for lengths over 8 bytes. It then builds, for
 * each signal, either LEDs or a read-only text box whose MultiBinding gathers the signal's bits
 * from BitItems in an order set by the byte order. _InitBinding then connects the byte properties
 * to the message, and the DefaultResource converters turn the gathered bits into LED states or
 * text.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using FendarenCommon;
using DbcSignal = WpfClassLibrary.DataModel.DbcSignal;

namespace RenbeMex
{
    /// <summary>
    /// All instances share s_rxMsgDic, but each instance owns its BitItems collection, which its
    /// constructor creates.
    /// </summary>
    public class BitsRx : Control
    {
        #region public dependency property
        public static readonly DependencyProperty MessageNameProperty;
        /// <summary>
        /// Only the dictionary's values are read, in enumeration order, and that order decides
        /// where each generated LED or text row is placed.
        /// </summary>
        public static readonly DependencyProperty SignalItemsProperty;
        public static readonly DependencyProperty ArbIdProperty;

        /// <summary>
        /// Dlc is the byte count and defaults to 8; values above 8 make _AddControls append 8 bit
        /// slots per extra byte.
        /// </summary>
        private static readonly DependencyProperty DlcProperty;
        /// <summary>
        /// Each byte has its own property and callback because each one fills a different 8-slot
        /// range of BitItems: Byte0 fills 0..7 and Byte7 fills 56..63.
        /// </summary>
        private static readonly DependencyProperty Byte0Property;
        private static readonly DependencyProperty Byte1Property;
        private static readonly DependencyProperty Byte2Property;
        private static readonly DependencyProperty Byte3Property;
        private static readonly DependencyProperty Byte4Property;
        private static readonly DependencyProperty Byte5Property;
        private static readonly DependencyProperty Byte6Property;
        private static readonly DependencyProperty Byte7Property;
        /// <summary>
        /// MoreByte holds the bytes after the eighth; its callback writes them from BitItems index
        /// 64 onward.
        /// </summary>
        private static readonly DependencyProperty MoreByteProperty;
        private static readonly DependencyProperty PeriodProperty;
        /// <summary>
        /// One bool per bit, where the index is byte number times 8 plus the bit position counted
        /// from the most significant bit.
        /// </summary>
        public static readonly DependencyProperty BitItemsProperty;
        #endregion

        #region 静态成员变量
        /// <summary>
        /// 报文字典
        /// </summary>
        public static Dictionary<int, RxMessage> s_rxMsgDic;
        #endregion

        #region static constructor
        static BitsRx()
        {
            MessageNameProperty = DependencyProperty.Register("MessageName", typeof(string), typeof(BitsRx), new PropertyMetadata(null));
            SignalItemsProperty = DependencyProperty.Register("SignalItems", typeof(Dictionary<string, DbcSignal>), typeof(BitsRx), new PropertyMetadata(null));
            ArbIdProperty = DependencyProperty.Register("ArbId", typeof(int), typeof(BitsRx), new PropertyMetadata(0));

            DlcProperty = DependencyProperty.Register("Dlc", typeof(byte), typeof(BitsRx), new PropertyMetadata((byte)8));
            // The callbacks run only when the value actually changes, so a byte that stays 0
            // leaves its bits at their initial false.
            Byte0Property = DependencyProperty.Register("Byte0", typeof(byte), typeof(BitsRx), new PropertyMetadata((byte)0, OnByte0Changed));
            Byte1Property = DependencyProperty.Register("Byte1", typeof(byte), typeof(BitsRx), new PropertyMetadata((byte)0, OnByte1Changed));
            Byte2Property = DependencyProperty.Register("Byte2", typeof(byte), typeof(BitsRx), new PropertyMetadata((byte)0, OnByte2Changed));
            Byte3Property = DependencyProperty.Register("Byte3", typeof(byte), typeof(BitsRx), new PropertyMetadata((byte)0, OnByte3Changed));
            Byte4Property = DependencyProperty.Register("Byte4", typeof(byte), typeof(BitsRx), new PropertyMetadata((byte)0, OnByte4Changed));
            Byte5Property = DependencyProperty.Register("Byte5", typeof(byte), typeof(BitsRx), new PropertyMetadata((byte)0, OnByte5Changed));
            Byte6Property = DependencyProperty.Register("Byte6", typeof(byte), typeof(BitsRx), new PropertyMetadata((byte)0, OnByte6Changed));
            Byte7Property = DependencyProperty.Register("Byte7", typeof(byte), typeof(BitsRx), new PropertyMetadata((byte)0, OnByte7Changed));
            MoreByteProperty = DependencyProperty.Register("MoreByte", typeof(byte[]), typeof(BitsRx), new PropertyMetadata(null, OnMoreBytePropertyChanged));

            PeriodProperty = DependencyProperty.Register("Period", typeof(int), typeof(BitsRx), new PropertyMetadata(0));

            BitItemsProperty = DependencyProperty.Register("BitItems", typeof(System.Collections.ObjectModel.ObservableCollection<Boolean>), typeof(BitsRx),
                        new PropertyMetadata(null));

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(BitsRx), new FrameworkPropertyMetadata(typeof(BitsRx)));

            s_rxMsgDic = new Dictionary<int, RxMessage>();

        }
        #endregion

        #region public constructor
        public BitsRx()
        {
            // 64 entries cover 8 bytes of 8 bits, so the index bindings BitItems[0] to
            // BitItems[63] resolve even before any byte arrives.
            BitItems = new System.Collections.ObjectModel.ObservableCollection<bool>();
            for (int i = 0; i < 64; i++)
            {
                BitItems.Add(false);
            }
        }
        #endregion

        #region public methods
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The bit list is extended for the extra bytes before MoreByte is bound to it.
            _AddControls();
            // Setting the bindings reads the message's current values, so any nonzero byte fills
            // its bits at once through its change callback.
            _InitBinding();
        }
        #endregion

        #region private helper methods
        private void _InitBinding()
        {
            // With no entry for ArbId, nothing is bound and every bit stays false.
            if (s_rxMsgDic.ContainsKey(ArbId))
            {
                // The bindings go by property name, so these paths must match the RxMessage
                // property names and the names it passes to its change notification.
                SetBinding(Byte0Property, new System.Windows.Data.Binding("Byte0") { Source = s_rxMsgDic[ArbId] });
                SetBinding(Byte1Property, new System.Windows.Data.Binding("Byte1") { Source = s_rxMsgDic[ArbId] });
                SetBinding(Byte2Property, new System.Windows.Data.Binding("Byte2") { Source = s_rxMsgDic[ArbId] });
                SetBinding(Byte3Property, new System.Windows.Data.Binding("Byte3") { Source = s_rxMsgDic[ArbId] });
                SetBinding(Byte4Property, new System.Windows.Data.Binding("Byte4") { Source = s_rxMsgDic[ArbId] });
                SetBinding(Byte5Property, new System.Windows.Data.Binding("Byte5") { Source = s_rxMsgDic[ArbId] });
                SetBinding(Byte6Property, new System.Windows.Data.Binding("Byte6") { Source = s_rxMsgDic[ArbId] });
                SetBinding(Byte7Property, new System.Windows.Data.Binding("Byte7") { Source = s_rxMsgDic[ArbId] });

                SetBinding(MoreByteProperty, new System.Windows.Data.Binding("MoreByte") { Source = s_rxMsgDic[ArbId] });
            }
        }
        private void _AddControls()
        {
            // n_index counts the LEDs placed in the LED grid; n_CtrlIndex counts the text rows
            // placed in the main grid.
            int n_index = 0;
            int n_CtrlIndex = 0;
            int n_nsloop, n_nsindex;

            System.Windows.Controls.StackPanel sp;
            System.Windows.Controls.TextBlock tbName;
            System.Windows.Controls.TextBox tbValue;
            System.Windows.Controls.Border bDtx;
            MyLed ledMask;
            string sBinding;
            MultiBinding mBind;

            // The template has to provide Grids named PART_GdMain and PART_GdLed; children are
            // added to them directly.
            Grid gdMain = this.Template.FindName("PART_GdMain", this) as Grid;
            Grid gdLed = this.Template.FindName("PART_GdLed", this) as Grid;

            // For example, Dlc 12 adds indices 64 to 95, giving 96 entries. This runs before the
            // SignalItems check, so MoreByte has room even when there are no signals.
            if (Dlc > 8)
            {
                for (int index = 64; index < Dlc * 8; index++)
                {
                    BitItems.Add(false);
                }
            }

            if (SignalItems == null) return;

            // A signal that has LED items gets one LED per item; any other signal gets one
            // labelled text row.
            foreach (var sm in SignalItems.Values)
            {
                if (0 < sm.LedItems.Count)
                {
                    foreach (var li in sm.LedItems)
                    {
                        ledMask = new MyLed();
                        ledMask.LedName = li.LedName;
                        // LEDs are laid out 8 per row, so the tenth LED (n_index 9) goes to row 1,
                        // column 1.
                        ledMask.SetValue(Grid.RowProperty, n_index / 8);
                        ledMask.SetValue(Grid.ColumnProperty, n_index % 8);
                        mBind = new MultiBinding();
                        mBind.Mode = BindingMode.OneWay;
                        mBind.Converter = DefaultResource.kBitLedConverter;
                        // The LED item is passed to the converter as its parameter; the converter
                        // receives the bit values in the order the bindings are added below.
                        mBind.ConverterParameter = li;
                        if (sm.ByteOrderFlag) //Motorola
                        {
                            // For Motorola order the bits are collected from StartBit+SignalSize-1
                            // down to StartBit. For example, StartBit 4 with size 4 binds
                            // BitItems[7], [6], [5], [4].
                            for (n_nsloop = 0, n_nsindex = sm.StartBit + sm.SignalSize - 1; n_nsloop < sm.SignalSize; n_nsloop++, n_nsindex--)
                            {
                                sBinding = "BitItems[" + n_nsindex + "]";
                                mBind.Bindings.Add(new Binding(sBinding) { Source = this });
                            }
                        }
                        else //Intel
                        {
                            // For Intel order the index steps down within a byte. At a multiple of
                            // 8, the byte's most significant slot, it jumps 15 ahead to the last
                            // slot of the next byte. For example, StartBit 3 with size 6 binds 3,
                            // 2, 1, 0, 15, 14.
                            for (n_nsloop = 0, n_nsindex = sm.StartBit; n_nsloop < sm.SignalSize; n_nsloop++)
                            {
                                sBinding = "BitItems[" + n_nsindex + "]";
                                mBind.Bindings.Add(new Binding(sBinding) { Source = this });
                                if (n_nsindex % 8 == 0)
                                    n_nsindex += 15;
                                else
                                    n_nsindex--;
                            }
                        }
                        ledMask.SetBinding(MyLed.LedStatusProperty, mBind);

                        gdLed.Children.Add(ledMask);
                        n_index++;
                        // Once 32 LEDs exist, this inner break and the check after the loop end
                        // the whole signal loop, so no later signal of either kind gets a control.
                        if (32 <= n_index) break;
                    }

                    if (32 <= n_index) break;
                }
                else
                {
                    sp = new System.Windows.Controls.StackPanel();
                    sp.Margin = DefaultResource.kDefaultPanelThickness;
                    sp.Orientation = System.Windows.Controls.Orientation.Horizontal;
                    sp.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;

                    // Text rows are laid out three per row, so n_CtrlIndex 7 goes to row 2, column
                    // 1.
                    sp.SetValue(Grid.RowProperty, n_CtrlIndex / 3);
                    sp.SetValue(Grid.ColumnProperty, n_CtrlIndex % 3);


                    tbName = new System.Windows.Controls.TextBlock();
                    // The label shows the name, the start position mirrored within its byte, the
                    // size and M or I. For example, StartBit 10 gives 7 - 2 + 8 = 13, so a
                    // Motorola signal A of size 4 reads "A(13,4)_M ".
                    tbName.Text = sm.SignalName + "(" + (7 - sm.StartBit % 8 + 8 * (sm.StartBit / 8)) + "," + sm.SignalSize + ")_" + (sm.ByteOrderFlag ? "M" : "I") + " ";
                    sp.Children.Add(tbName);

                    bDtx = new System.Windows.Controls.Border();
                    bDtx.BorderThickness = DefaultResource.kDefaultBorderThickness;
                    bDtx.BorderBrush = DefaultResource.kDefaultBrush;

                    tbValue = new System.Windows.Controls.TextBox();
                    tbValue.Width = 120;
                    tbValue.IsReadOnly = true;
                    tbValue.BorderThickness = DefaultResource.kDefaultThickness0;
                    mBind = new MultiBinding();
                    mBind.Mode = BindingMode.OneWay;
                    mBind.Converter = DefaultResource.kBitTextConverter;
                    // The whole signal description is the converter parameter, and the bit list is
                    // built with the same index walk as for LEDs.
                    mBind.ConverterParameter = sm;
                    if (sm.ByteOrderFlag) //Motorola
                    {
                        for (n_nsloop = 0, n_nsindex = sm.StartBit + sm.SignalSize - 1; n_nsloop < sm.SignalSize; n_nsloop++, n_nsindex--)
                        {
                            sBinding = "BitItems[" + n_nsindex + "]";
                            mBind.Bindings.Add(new Binding(sBinding) { Source = this });
                        }
                    }
                    else //Intel
                    {
                        for (n_nsloop = 0, n_nsindex = sm.StartBit; n_nsloop < sm.SignalSize; n_nsloop++)
                        {
                            sBinding = "BitItems[" + n_nsindex + "]";
                            mBind.Bindings.Add(new Binding(sBinding) { Source = this });
                            if (n_nsindex % 8 == 0)
                                n_nsindex += 15;
                            else
                                n_nsindex--;
                        }
                    }
                    // The one-way MultiBinding re-runs the converter whenever any of the bound
                    // BitItems entries changes.
                    tbValue.SetBinding(System.Windows.Controls.TextBox.TextProperty, mBind);

                    bDtx.Child = tbValue;

                    sp.Children.Add(bDtx);

                    gdMain.Children.Add(sp);

                    n_CtrlIndex++;
                    // The signal loop stops after 60 text rows.
                    if (60 <= n_CtrlIndex) break;
                }

            }
        }
        #endregion


        #region public properties
        [System.ComponentModel.Category("BitsRx")]
        public string MessageName
        {
            get
            {
                return (string)base.GetValue(MessageNameProperty);
            }
            set
            {
                base.SetValue(MessageNameProperty, value);
            }
        }

        [System.ComponentModel.Category("BitsRx")]
        public Dictionary<string, DbcSignal> SignalItems
        {
            get
            {
                return (Dictionary<string, DbcSignal>)base.GetValue(SignalItemsProperty);
            }
            set
            {
                base.SetValue(SignalItemsProperty, value);
            }
        }


        [System.ComponentModel.Category("BitsRx")]
        public int ArbId
        {
            get
            {
                return (int)base.GetValue(ArbIdProperty);
            }
            set
            {
                base.SetValue(ArbIdProperty, value);
            }
        }

        [System.ComponentModel.Category("BitsRx")]
        public byte Dlc
        {
            get
            {
                return (byte)base.GetValue(DlcProperty);
            }
            set
            {
                base.SetValue(DlcProperty, value);
            }
        }

        [System.ComponentModel.Category("BitsRx")]
        public byte Byte0
        {
            get
            {
                return (byte)base.GetValue(Byte0Property);
            }
            set
            {
                base.SetValue(Byte0Property, value);
            }
        }
        /// <summary>
        /// j walks the masks 1, 2, 4 … 0x80 while i walks from 7 down to 0, so mask 0x80 lands in
        /// BitItems[0] and mask 0x01 in BitItems[7]. For example, 0x81 sets [0] and [7] and clears
        /// the rest. Setting an ObservableCollection item by index raises change notification, so
        /// the bound LEDs and text boxes update.
        /// </summary>
        private static void OnByte0Changed(DependencyObject Obj, DependencyPropertyChangedEventArgs Args)
        {
            BitsRx btn = Obj as BitsRx;
            if (btn != null)
            {
                byte temp = (byte)Args.NewValue;;
                for (int i = 7, j = 1; i >= 0; i--, j <<= 1)
                {
                    btn.BitItems[i] = ((temp & j) == 0) ? false : true;
                }
            }
        }

        [System.ComponentModel.Category("BitsRx")]
        public byte Byte1
        {
            get
            {
                return (byte)base.GetValue(Byte1Property);
            }
            set
            {
                base.SetValue(Byte1Property, value);
            }
        }
        /// <summary>
        /// Uses the same mapping as Byte0, shifted to slots 8..15; for example, 0x01 sets only
        /// BitItems[15].
        /// </summary>
        private static void OnByte1Changed(DependencyObject Obj, DependencyPropertyChangedEventArgs Args)
        {
            BitsRx btn = Obj as BitsRx;
            if (btn != null)
            {
                byte temp = (byte)Args.NewValue; 
                for (int i = 15, j = 1; i >= 8; i--, j <<= 1)
                {
                    btn.BitItems[i] = ((temp & j) == 0) ? false : true;
                }
            }
        }

        [System.ComponentModel.Category("BitsRx")]
        public byte Byte2
        {
            get
            {
                return (byte)base.GetValue(Byte2Property);
            }
            set
            {
                base.SetValue(Byte2Property, value);
            }
        }
        /// <summary>
        /// Same mapping for slots 16..23; 0x80 sets BitItems[16].
        /// </summary>
        private static void OnByte2Changed(DependencyObject Obj, DependencyPropertyChangedEventArgs Args)
        {
            BitsRx btn = Obj as BitsRx;
            if (btn != null)
            {
                byte temp = (byte)Args.NewValue;
                for (int i = 23, j = 1; i >= 16; i--, j <<= 1)
                {
                    btn.BitItems[i] = ((temp & j) == 0) ? false : true;
                }
            }
        }

        [System.ComponentModel.Category("BitsRx")]
        public byte Byte3
        {
            get
            {
                return (byte)base.GetValue(Byte3Property);
            }
            set
            {
                base.SetValue(Byte3Property, value);
            }
        }
        /// <summary>
        /// Same mapping for slots 24..31.
        /// </summary>
        private static void OnByte3Changed(DependencyObject Obj, DependencyPropertyChangedEventArgs Args)
        {
            BitsRx btn = Obj as BitsRx;
            if (btn != null)
            {
                byte temp = (byte)Args.NewValue; ;
                for (int i = 31, j = 1; i >= 24; i--, j <<= 1)
                {
                    btn.BitItems[i] = ((temp & j) == 0) ? false : true;
                }
            }
        }

        [System.ComponentModel.Category("BitsRx")]
        public byte Byte4
        {
            get
            {
                return (byte)base.GetValue(Byte4Property);
            }
            set
            {
                base.SetValue(Byte4Property, value);
            }
        }
        /// <summary>
        /// Same mapping for slots 32..39.
        /// </summary>
        private static void OnByte4Changed(DependencyObject Obj, DependencyPropertyChangedEventArgs Args)
        {
            BitsRx btn = Obj as BitsRx;
            if (btn != null)
            {
                byte temp = (byte)Args.NewValue; 
                for (int i = 39, j = 1; i >= 32; i--, j <<= 1)
                {
                    btn.BitItems[i] = ((temp & j) == 0) ? false : true;
                }
            }
        }

        [System.ComponentModel.Category("BitsRx")]
        public byte Byte5
        {
            get
            {
                return (byte)base.GetValue(Byte5Property);
            }
            set
            {
                base.SetValue(Byte5Property, value);
            }
        }
        /// <summary>
        /// Same mapping for slots 40..47.
        /// </summary>
        private static void OnByte5Changed(DependencyObject Obj, DependencyPropertyChangedEventArgs Args)
        {
            BitsRx btn = Obj as BitsRx;
            if (btn != null)
            {
                byte temp = (byte)Args.NewValue;
                for (int i = 47, j = 1; i >= 40; i--, j <<= 1)
                {
                    btn.BitItems[i] = ((temp & j) == 0) ? false : true;
                }
            }
        }

        [System.ComponentModel.Category("BitsRx")]
        public byte Byte6
        {
            get
            {
                return (byte)base.GetValue(Byte6Property);
            }
            set
            {
                base.SetValue(Byte6Property, value);
            }
        }
        /// <summary>
        /// Same mapping for slots 48..55.
        /// </summary>
        private static void OnByte6Changed(DependencyObject Obj, DependencyPropertyChangedEventArgs Args)
        {
            BitsRx btn = Obj as BitsRx;
            if (btn != null)
            {
                byte temp = (byte)Args.NewValue;
                for (int i = 55, j = 1; i >= 48; i--, j <<= 1)
                {
                    btn.BitItems[i] = ((temp & j) == 0) ? false : true;
                }
            }
        }

        [System.ComponentModel.Category("BitsRx")]
        public byte Byte7
        {
            get
            {
                return (byte)base.GetValue(Byte7Property);
            }
            set
            {
                base.SetValue(Byte7Property, value);
            }
        }
        /// <summary>
        /// Same mapping for slots 56..63, the last of the fixed 64 entries.
        /// </summary>
        private static void OnByte7Changed(DependencyObject Obj, DependencyPropertyChangedEventArgs Args)
        {
            BitsRx btn = Obj as BitsRx;
            if (btn != null)
            {
                byte temp = (byte)Args.NewValue;
                for (int i = 63, j = 1; i >= 56; i--, j <<= 1)
                {
                    btn.BitItems[i] = ((temp & j) == 0) ? false : true;
                }
            }
        }

        [System.ComponentModel.Category("BitsRx")]
        public byte[] MoreByte
        {
            get
            {
                return (byte[])base.GetValue(MoreByteProperty);
            }
            set
            {
                base.SetValue(MoreByteProperty, value);
            }
        }
        /// <summary>
        /// Each extra byte i fills slots 64 + i*8 + (8 - j), pairing j from 8 down to 1 with the
        /// masks 0x80 down to 0x01. For example, MoreByte[1] = 0x01 sets slot 64 + 8 + 7 = 79. A
        /// null array leaves the bits as they were. The writes need BitItems to hold 64 + 8 ×
        /// length entries, which _AddControls provides from Dlc.
        /// </summary>
        private static void OnMoreBytePropertyChanged(DependencyObject Obj, DependencyPropertyChangedEventArgs Args)
        {
            BitsRx btn = Obj as BitsRx;
            if (btn != null)
            {
                byte[] temp = (byte[])Args.NewValue;
                if (temp != null)
                {
                    for (int i = 0; i < temp.Length; i++)
                    {
                        for (int j = 8, m = 0x80; j > 0; j--, m >>= 1)
                        {
                            btn.BitItems[64 + i * 8 + 8 - j] = ((temp[i] & m) == 0) ? false : true;
                        }
                    }
                }
            }
        }

        [System.ComponentModel.Category("BitsRx")]
        public int Period
        {
            get
            {
                return (int)base.GetValue(PeriodProperty);
            }
            set
            {
                base.SetValue(PeriodProperty, value);
            }
        }
        /// <summary>
        /// The generated controls bind to entries of this collection by index path, so replacing
        /// the collection after the template is applied would detach them.
        /// </summary>
        [System.ComponentModel.Category("BitsRx")]
        public System.Collections.ObjectModel.ObservableCollection<Boolean> BitItems
        {
            get
            {
                return (System.Collections.ObjectModel.ObservableCollection<Boolean>)base.GetValue(BitItemsProperty);
            }
            set
            {
                base.SetValue(BitItemsProperty, value);
            }
        }
        #endregion
    }
}
