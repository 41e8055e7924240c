/*
 * A TextBox limited to eight typed ASCII digits, centred, at least 30 wide, that selects all its
 * text on focus. It uses the same focus-click handshake as HexByteTextBox: the first click only
 * focuses the box, and later clicks act normally until focus is lost.
 */
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;


namespace WpfControls.EditControls
{
    public class IntTextBox : System.Windows.Controls.TextBox
    {
        public IntTextBox()
        {
            // Eight digits keep the largest typed value, 99999999, within int range.
            this.MaxLength = 8;
            //只允许输入数字
            this.PreviewTextInput += OnPreviewTextInput;
            //TextBox赢得焦点的时候，显示选中的文本
            this.GotFocus += OnGotFocus;
            //解决TextBox失去和获得焦点的时候鼠标需要点击两次以上的问题。
            this.PreviewMouseDown += OnPreviewMouseDown;
            //失去焦点
            this.LostFocus += OnLostFocus;
            this.MinWidth = 30;
            //水平居中对齐
            this.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;

        }
        // 这种方式的输入只能是数字
        void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            string input = e.Text;
            // Only 0-9 pass, so a minus sign or decimal point is blocked and negative or
            // fractional values cannot be typed.
            e.Handled = !System.Text.RegularExpressions.Regex.IsMatch(input, "^[0-9]+$");
        }

        void OnLostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            this.PreviewMouseDown += OnPreviewMouseDown;
        }

        void OnPreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.Focus();
            e.Handled = true;
        }

        void OnGotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            this.SelectAll();
            this.PreviewMouseDown -= OnPreviewMouseDown;
        }

    }
}
