/*
 * Provides a numeric entry control whose decimal Value is kept between Minimum and Maximum and
 * rounded to DecimalPlaces by a coercion callback, so every write lands in range, whether it comes
 * from a binding, the step commands or typing. The text box and Value feed each other: key-up
 * parses the text into Value, and the Value setter writes the coerced number back when the text no
 * longer reads as it. Real changes of Value raise the bubbling ValueChanged routed event. Increase
 * and Decrease commands, bound to the arrow keys for the whole class, step Value by Change. The
 * focus handlers make the first click into an unfocused box keep its select-all instead of placing
 * the caret.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RenbeMex
{
    /// <summary>
    /// NumericEntry.xaml 的交互逻辑
    /// </summary>
    public partial class NumericEntry : UserControl
    {
        private static readonly decimal kDefaultMinimumValue = 0;
        private static readonly decimal kDefaultMaximumValue = 100;
        private static readonly decimal kDefaultValue = 0;
        private static readonly decimal kDefaultChange = 1;
        private static readonly int kDefaultDecimalPlaces = 0;

        public static readonly DependencyProperty ValueProperty;
        public static readonly RoutedEvent ValueChangedEvent;
        static NumericEntry()
        {
            // With two-way binding as the default, a binding on Value with no Mode writes user
            // edits back to its source. Coercion runs before the changed callback, so that
            // callback sees the clamped value.
            ValueProperty = DependencyProperty.Register
                ("Value", typeof(decimal),
                    typeof(NumericEntry), new FrameworkPropertyMetadata(new decimal(0),
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new
                        PropertyChangedCallback(OnValueChanged), new
                        CoerceValueCallback(CoerceValue)
                    )
             );

            // The event bubbles, so a parent element can handle ValueChanged from any NumericEntry
            // inside it, getting the old and new values as decimals.
            ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<decimal>), typeof(NumericEntry));
   
        }
        public NumericEntry()
        {
            // The commands exist before the +/- buttons of the markup take them.
            InitializeCommands();
            InitializeComponent();
        }

        /// <summary>
        /// A Value set in markup or by a binding does not refresh the text box, which would
        /// otherwise start out empty.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)    //当控件被加载时，初始化Value的值
        {
            txt_MainBox.Text = Value.ToString();
        }

        #region 值处理事件
        /// <summary>
        /// 获取或设置控件值
        /// </summary>
        public decimal Value
        {
            get 
            {
                return (decimal)this.GetValue(NumericEntry.ValueProperty); 
            }
            set
            { 
                // SetValue runs CoerceValue, so the Value read back below can differ from the one
                // assigned: with Maximum 100, assigning 150 stores and shows 100.
                this.SetValue(NumericEntry.ValueProperty, value);
                // Bindings and SetValue calls do not pass through this setter, so only assignments
                // through this property refresh the text box, with the value as clamped. Text that
                // already reads as that value, such as "1." being typed, is left as it stands.
                decimal shown;
                if (!Decimal.TryParse(this.txt_MainBox.Text, out shown) || shown != this.Value)
                    this.txt_MainBox.Text = this.Value.ToString();
            }
        }
        /// <summary>
        /// 值改变响应
        /// </summary>
        /// <param name="obj">事件发起者</param>
        /// <param name="args">参数</param>
        private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // WPF calls this only when the coerced value differs from the old one, so assigning
            // the current value, or one that clamps to it, raises no event.
            NumericEntry Control = obj as NumericEntry;
            if (Control != null)
            {
                decimal NewValue = (decimal)args.NewValue;
                decimal OldValue = (decimal)args.OldValue;

                RoutedPropertyChangedEventArgs<decimal> Arg = new RoutedPropertyChangedEventArgs<decimal>(OldValue, NewValue, NumericEntry.ValueChangedEvent);

                //可以引发路由事件
                Control.OnValueChange(Arg);
            }
        }
        /// <summary>
        /// Seetings XAMl
        /// </summary>
        public event RoutedPropertyChangedEventHandler<decimal> ValueChanged
        {
            add { this.AddHandler(ValueChangedEvent, value); }
            remove { this.RemoveHandler(ValueChangedEvent, value); }
        }
        /// <summary>
        /// 可重写的方法 用于事件传播
        /// </summary>
        /// <param name="args">自定义事件类的实例</param>
        protected virtual void OnValueChange(RoutedPropertyChangedEventArgs<decimal> args)
        {
            // An override that skips this base call stops ValueChanged from being raised.
            this.RaiseEvent(args);
        }

        /// <summary>
        /// Clamps first and rounds second, with Decimal.Round's default banker's rounding: with
        /// DecimalPlaces 0, 2.5 becomes 2 and 3.5 becomes 4. If Minimum exceeds Maximum, Minimum
        /// wins. DecimalPlaces must lie in 0 to 28, or Decimal.Round throws.
        /// </summary>
        private static decimal LimitValueByBounds(decimal NewValue, NumericEntry Control)
        {
            NewValue = Math.Max(Control.Minimum, Math.Min(Control.Maximum, NewValue));
            NewValue = Decimal.Round(NewValue, Control.DecimalPlaces);

            return NewValue;
        }
        /// <summary>
        /// WPF calls this for every write to Value. An object that is not a NumericEntry gets the
        /// value back unchanged.
        /// </summary>
        private static object CoerceValue(DependencyObject Obj, object Value)
        {
            decimal NewValue = (decimal)Value;
            NumericEntry Control = Obj as NumericEntry;
            if (Control != null)
            {
                NewValue = LimitValueByBounds(NewValue, Control);
            }

            return NewValue;
        }
        #endregion
        #region 属性

        /// <summary>
        /// Minimum and Maximum have no change callbacks, so changing them leaves the current Value
        /// as it is until Value is next written.
        /// </summary>
        private static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(decimal), typeof(NumericEntry), new PropertyMetadata(new decimal(0)));

        /// <summary>
        /// Category groups the property under this heading in a designer's property grid.
        /// </summary>
        [Category("NumericEntry")]
        public decimal Minimum
        {
            get { return (decimal)this.GetValue(NumericEntry.MinimumProperty); }
            set { this.SetValue(NumericEntry.MinimumProperty, value); }
        }

        private static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(decimal), typeof(NumericEntry), new PropertyMetadata(new decimal(100)));

        [Category("NumericEntry")]
        public decimal Maximum 
        {
            get { return (decimal)this.GetValue(NumericEntry.MaximumProperty); }
            set { this.SetValue(NumericEntry.MaximumProperty, value); }
        }

        private static readonly DependencyProperty DecimalPlacesProperty = DependencyProperty.Register("DecimalPlaces", typeof(int), typeof(NumericEntry), new PropertyMetadata(0));

        [Category("NumericEntry")]
        public int DecimalPlaces
        {
            get { return (int)this.GetValue(NumericEntry.DecimalPlacesProperty); }
            set { this.SetValue(NumericEntry.DecimalPlacesProperty, value); }
        }

        /// <summary>
        /// Both commands step by this amount. A negative Change makes Increase step downward.
        /// </summary>
        private static readonly DependencyProperty ChangeProperty = DependencyProperty.Register("Change", typeof(decimal), typeof(NumericEntry), new PropertyMetadata(new decimal(1)));

        public decimal Change
        {
            get { return (decimal)this.GetValue(NumericEntry.ChangeProperty); }
            set { this.SetValue(NumericEntry.ChangeProperty, value); }
        }
        #endregion

        #region 命令处理部分
        

        public static RoutedCommand IncreaseCommand { get; set; }
        /// <summary>
        /// The sender is the NumericEntry whose class binding caught the command. Any other sender
        /// is ignored.
        /// </summary>
        protected static void OnIncreaseCommand(object Sender, ExecutedRoutedEventArgs E)
        {
            NumericEntry Control = Sender as NumericEntry;
            if (Control != null)
            {
                Control.OnIncrease();
            }
        }
        protected void OnIncrease()
        {
            // At the bound the sum clamps back to the current value: Value 100, Maximum 100 and
            // Change 1 give 101, which clamps to 100, and no ValueChanged is raised. The addition
            // throws OverflowException past decimal's range.
            this.Value = LimitValueByBounds((this.Value + Change), this);
        }

        public static RoutedCommand DecreaseCommand { get; set; }
        protected static void OnDecreaseCommand(object Sender, ExecutedRoutedEventArgs E)
        {
            NumericEntry Control = Sender as NumericEntry;
            if (Control != null)
            {
                Control.OnDecrease();
            }
        }
        protected void OnDecrease()
        {
            Value = LimitValueByBounds((Value - Change), this);
        }

      
        /// <summary>
        /// Class bindings apply to every NumericEntry: Up and Right map to IncreaseCommand, and
        /// Down and Left to DecreaseCommand.
        /// </summary>
        private static void InitializeCommands()
        {
            IncreaseCommand = new RoutedCommand("IncreaseCommand", typeof(NumericEntry));
            DecreaseCommand = new RoutedCommand("DecreaseCommand", typeof(NumericEntry));

            CommandManager.RegisterClassCommandBinding(typeof(NumericEntry), new CommandBinding(IncreaseCommand, OnIncreaseCommand));
            CommandManager.RegisterClassCommandBinding(typeof(NumericEntry), new CommandBinding(DecreaseCommand, OnDecreaseCommand));

            CommandManager.RegisterClassInputBinding(typeof(NumericEntry), new InputBinding(IncreaseCommand, new KeyGesture(Key.Up)));
            CommandManager.RegisterClassInputBinding(typeof(NumericEntry), new InputBinding(IncreaseCommand, new KeyGesture(Key.Right)));
            CommandManager.RegisterClassInputBinding(typeof(NumericEntry), new InputBinding(DecreaseCommand, new KeyGesture(Key.Down)));
            CommandManager.RegisterClassInputBinding(typeof(NumericEntry), new InputBinding(DecreaseCommand, new KeyGesture(Key.Left)));
            
        }
        #endregion

        //文本框输入事件，更新Value
        private void txt_MainBox_KeyUp(object sender, KeyEventArgs e)   
        {
            try
            {
                // Empty text and a lone minus sign are steps toward a number but fail
                // Decimal.Parse, so they are skipped and Value keeps its previous number.
                if(txt_MainBox.Text != "" && txt_MainBox.Text != "-")//只允许输入数字，且非空
                    Value = Decimal.Parse(txt_MainBox.Text);
            }
            catch
            {
                // Any exception from parsing or from setting Value ends up here, including
                // OverflowException for a number too large for decimal.
                Toast t = new Toast();
                t.Show("输入数据格式不正确", false, false, false);

                txt_MainBox.Text = txt_MainBox.Text.ToString().Remove(txt_MainBox.Text.ToString().Length - 1);  //移除最新输入的非数字
                txt_MainBox.CaretIndex = txt_MainBox.Text.ToString().Length;
                // The digits left are kept; text that still does not parse gives 0, which
                // coercion moves into range, so with Minimum 5 Value becomes 5.
                decimal kept;
                Decimal.TryParse(txt_MainBox.Text, out kept);
                // If "-a" is trimmed to "-", Value becomes 0 and the setter replaces "-" with "0",
                // since "-" does not read as that value.
                Value = kept;
            }
        }


        //文本框失去焦点事件
        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = e.Source as TextBox;
            // The handler is added on every loss of focus, so the next click on the box goes to
            // OnPreviewMouseDown, which focuses the box and lets OnGotFocus's select-all stand.
            textBox.PreviewMouseDown += OnPreviewMouseDown;
            if (txt_MainBox.Text == "")
            {
                txt_MainBox.Text = "0";    //若失去焦点时为空，则初始化为0
                // The write is coerced like any other: with Minimum 5, Value becomes 5 and the
                // setter replaces the "0" just written with "5".
                Value = new decimal(0); 
            }
        }

        //文本框未获得焦点时鼠标按下事件
        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBox textBox = e.Source as TextBox;
            textBox.Focus();
            // Marking the event handled keeps the TextBox from acting on the press, which would
            // replace the selection made on focus with a caret.
            e.Handled = true;
        }

        //文本框获得焦点事件
        private void OnGotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = e.Source as TextBox;
            // This also runs on keyboard focus, so tabbing in selects the whole number, ready to
            // be typed over.
            textBox.SelectAll();
            textBox.PreviewMouseDown -= OnPreviewMouseDown;  //获得焦点后不再拦截鼠标按下，鼠标可正常定位光标
        }
      
    }
}
