/*
 * A centred WPF text box for whole numbers of up to eight characters. It blocks any typed chunk
 * that is not digits with an optional leading minus sign. It selects all of its text on the first
 * click: while the box is unfocused, a PreviewMouseDown handler takes focus and swallows the
 * click. GotFocus then selects all and detaches that handler, and LostFocus attaches it again.
 */
namespace RenbeMex
{
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public class IntTextBox : TextBox
    {
        public IntTextBox()
        {
            this.MaxLength = 8;
            this.PreviewTextInput += OnPreviewTextInput;
            this.GotFocus += OnGotFocus;
            this.PreviewMouseDown += OnPreviewMouseDown;
            this.LostFocus += OnLostFocus;
            this.MinWidth = 30;
            this.HorizontalContentAlignment = HorizontalAlignment.Center;
        }

        /// <summary>
        /// A chunk such as "-5" passes, but a lone typed '-' has no digit after it and is blocked.
        /// </summary>
        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)      
        {
            // 获取输入的字符串
            string inputString = e.Text;

            // 检查输入是否为整数
            bool isNumber = Regex.IsMatch(inputString, @"^-?[0-9]+$");

            // 如果输入不是整数，阻止输入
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
}
