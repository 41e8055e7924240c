/*
 * A TextBox that accepts only hexadecimal characters, at most two, selects all its text when
 * focused, and turns Ctrl+V into a bubbling CtrlV routed event. The PreviewMouseDown handler stays
 * attached only while the box lacks focus. The first click focuses the box and is swallowed,
 * GotFocus then selects everything and detaches the handler so later clicks place the caret
 * normally, and LostFocus attaches it again for the next round.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace WpfControls.EditControls
{
    /// <summary>
    /// Hex16文本框
    /// 限制输入大小写都可以的Hex16字符，最大字符数2
    /// </summary>
    public class HexByteTextBox : System.Windows.Controls.TextBox
    {

        public HexByteTextBox()
        {

            //X:最大长度2
            this.MaxLength = 2;

            //在PreviewKeyDown事件中处理paste的粘帖快键，转换为自定义的ctrlv事件
            this.PreviewKeyDown += HexByteTextBox_PreviewKeyDown;

            //不允许中文输入提醒，限制每次只允许输入一个Hex字符
            this.PreviewTextInput += OnPreviewTextInput;

            //TextBox赢得焦点的时候，显示选中的文本
            this.GotFocus += OnGotFocus;

            //解决TextBox失去和获得焦点的时候鼠标需要点击两次以上的问题。
            this.PreviewMouseDown += OnPreviewMouseDown;
            //失去焦点
            this.LostFocus += OnLostFocus;
        }

        //自定义事件 ：CtrlV
        public static readonly RoutedEvent clickEvent =
            EventManager.RegisterRoutedEvent("CtrlV", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(HexByteTextBox));
        /// <summary>
        /// CLR wrapper so XAML and code can subscribe to the clickEvent routed event by the name
        /// CtrlV.
        /// </summary>
        public event RoutedEventHandler CtrlV
        {
            add { AddHandler(clickEvent, value); }
            remove { RemoveHandler(clickEvent, value); }
        }

        void HexByteTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Fires only when Control is the sole modifier and V shows the same key states as the
            // pressed key, so Ctrl+Shift+V fails the Modifiers equality.
            if (e.KeyStates == System.Windows.Input.Keyboard.GetKeyStates(System.Windows.Input.Key.V) && System.Windows.Input.Keyboard.Modifiers == System.Windows.Input.ModifierKeys.Control)
            {
                RoutedEventArgs newEventArgs = new RoutedEventArgs(HexByteTextBox.clickEvent, this);
                this.RaiseEvent(newEventArgs);
                // Marking the key handled in the preview phase keeps the TextBox's own key
                // handling from seeing this Ctrl+V.
                e.Handled = true;
            }
        }

        void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            string input = e.Text;
            // Each typed piece must be one or more of 0-9, A-F or a-f; "G", a Chinese character or
            // an empty string fails the match and is blocked.
            e.Handled = !Regex.IsMatch(input, @"^[0-9A-Fa-f]+$");
        }

        void OnLostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // Pairs with the removal in OnGotFocus, so the handler is attached at most once at a
            // time.
            this.PreviewMouseDown += OnPreviewMouseDown;
        }

        void OnPreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.Focus();
            // Swallowing the click keeps the TextBox from moving the caret and clearing the
            // selection made by SelectAll.
            e.Handled = true;
        }

        void OnGotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            this.SelectAll();
            this.PreviewMouseDown -= OnPreviewMouseDown;
        }

    }
}
