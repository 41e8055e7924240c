/*
 * Three WPF text boxes that accept only hex digits as typed input and select all their text on the
 * first click. Each one checks every PreviewTextInput chunk against a regex and blocks it on a
 * mismatch. While the box is unfocused, a PreviewMouseDown handler takes focus and swallows the
 * click, so the caret placement does not undo the SelectAll run in GotFocus. GotFocus then
 * detaches that handler so clicks inside a focused box behave normally, and LostFocus attaches it
 * again. The byte and spaced variants also catch Ctrl+V in PreviewKeyDown, raise their own
 * bubbling CtrlV routed event and mark the key handled so the TextBox does not paste on its own.
 */
namespace RenbeMex
{
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public class HexTextBox : TextBox
    {
        public HexTextBox()
        {
            // Eight hex digits hold a 32-bit value such as FFFFFFFF, and MaxLength caps typed
            // input at that length.
            this.MaxLength = 8;
            this.MinWidth = 30;
            this.PreviewTextInput += OnPreviewTextInput;
            this.GotFocus += OnGotFocus;
            this.PreviewMouseDown += OnPreviewMouseDown;
            this.LostFocus += OnLostFocus;
        }

        /// <summary>
        /// e.Text is the chunk about to be inserted, and every character in it must be 0-9, A-F or
        /// a-f, so "1f" passes and "1g" is rejected as a whole. Case is not changed, so Text can
        /// mix upper and lower case.
        /// </summary>
        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // 获取输入的字符串
            string inputString = e.Text;

            // 检查输入是否为十六进制数
            bool isNumber = Regex.IsMatch(inputString, @"^[0-9A-Fa-f]+$");

            // 如果输入不是十六进制数，阻止输入
            e.Handled = !isNumber;
        }
        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            this.PreviewMouseDown += OnPreviewMouseDown; // 重新接受鼠标按下事件
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Focus(); // 如果文本框未被选中，将焦点设置到文本框上
            e.Handled = true; // 阻止设置文本框中的文本为全选
        }
        private void OnGotFocus(object sender, RoutedEventArgs e)
        {
            SelectAll();   
            this.PreviewMouseDown -= OnPreviewMouseDown; // 取消接受鼠标按下事件
        }
    }

    public class HexByteTextBox : TextBox
    {
        public HexByteTextBox()
        {
            // Two hex digits make exactly one byte, 00 to FF.
            this.MaxLength = 2;
            this.PreviewKeyDown += HexByteTextBox_PreviewKeyDown;
            this.PreviewTextInput += OnPreviewTextInput;
            this.GotFocus += OnGotFocus;
            this.PreviewMouseDown += OnPreviewMouseDown;
            this.LostFocus += OnLostFocus;
        }

        /// <summary>
        /// Wraps clickEvent as a CLR event. Because the event bubbles, a parent element can also
        /// handle it for every HexByteTextBox inside it.
        /// </summary>
        public event System.Windows.RoutedEventHandler CtrlV
        {
            add { this.AddHandler(clickEvent, value); }
            remove { this.RemoveHandler(clickEvent, value); }
        }

        //组合键事件触发
        public static readonly RoutedEvent clickEvent =
            EventManager.RegisterRoutedEvent("CtrlV", RoutingStrategy.Bubble,
                typeof(RoutedEventHandler), typeof(HexByteTextBox));

        /// <summary>
        /// The key test compares the pressed key's states with V's current states. Modifiers must
        /// be exactly Control, so Ctrl+Shift+V does not match and goes on to the TextBox's own
        /// handling.
        /// </summary>
        private void HexByteTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //判断按键是否为组合键
            if (e.KeyStates==Keyboard.GetKeyStates(Key.V) &&
                Keyboard.Modifiers == ModifierKeys.Control)
            {
                RoutedEventArgs args = new RoutedEventArgs(HexByteTextBox.clickEvent, this);
                this.RaiseEvent(args);//触发组合键事件
                e.Handled = true; // 防止事件继续传递
            }
        }
        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // 获取输入的字符串
            string inputString = e.Text;

            // 检查输入是否为十六进制数
            bool isNumber = Regex.IsMatch(inputString, @"^[0-9A-Fa-f]+$");

            // 如果输入不是十六进制数，阻止输入
            e.Handled = !isNumber;
        }
        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            this.PreviewMouseDown += OnPreviewMouseDown; // 重新接受鼠标按下事件
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Focus(); // 如果文本框未被选中，将焦点设置到文本框上
            e.Handled = true; // 阻止设置文本框中的文本为全选
        }
        private void OnGotFocus(object sender, RoutedEventArgs e)
        {
            this.SelectAll();
            this.PreviewMouseDown -= OnPreviewMouseDown; // 取消接受鼠标按下事件
        }
    }

    /// <summary>
    /// Space-separated hex bytes; 192 characters covers 64 bytes written as "XX " (64 × 3). The
    /// base HexTextBox text filter stays attached too; this filter decides after it.
    /// </summary>
    public class HexSpaceTextBox : HexTextBox
    {
        public HexSpaceTextBox()
        {
            this.MaxLength = 192;
            this.PreviewKeyDown += HexSpaceTextBox_PreviewKeyDown;
            // This handler runs after the base one and also when the base one rejected the input,
            // so a space gets through.
            this.AddHandler(PreviewTextInputEvent, new TextCompositionEventHandler(OnPreviewTextInput), true);
        }
        /// <summary>
        /// The clickEvent raised here is the field declared in this class, a routed event distinct
        /// from HexByteTextBox.clickEvent, so handlers must subscribe through this class's CtrlV.
        /// </summary>
        private void HexSpaceTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //判断按键是否为组合键
            if (e.KeyStates == Keyboard.GetKeyStates(Key.V) &&
                Keyboard.Modifiers == ModifierKeys.Control)
            {
                RoutedEventArgs args = new RoutedEventArgs(clickEvent, this);
                this.RaiseEvent(args);//触发组合键事件
                e.Handled = true; // 防止事件继续传递
            }
        }
        /// <summary>
        /// Spaces are allowed as separators next to hex digits. Grouping is not checked, so "A B"
        /// and "AB  C" both pass.
        /// </summary>
        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // 获取输入的字符串
            string inputString = e.Text;

            // 检查输入是否为十六进制数或空格
            bool isNumber = Regex.IsMatch(inputString, @"^[0-9A-Fa-f ]+$");

            // 如果输入不是十六进制数或空格，阻止输入
            e.Handled = !isNumber;
        }

        public event System.Windows.RoutedEventHandler CtrlV
        {
            add { this.AddHandler(clickEvent, value); }
            remove { this.RemoveHandler(clickEvent, value); }
        }

        //组合键事件触发
        public static readonly RoutedEvent clickEvent =
            EventManager.RegisterRoutedEvent("CtrlandV", RoutingStrategy.Bubble,
                typeof(RoutedEventHandler), typeof(HexByteTextBox));

    }
}
