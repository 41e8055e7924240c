/*
 * A TextBox that accepts only hexadecimal digits, at most eight of them, and selects all of its
 * text when it gains focus.
 */
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace WpfControls.EditControls
{
    public class HexTextBox : TextBox
    {
        public HexTextBox()
        {
            MaxLength = 8;
            MinWidth = 30;

            PreviewTextInput += OnPreviewTextInput;

            GotFocus += OnGotFocus;
            // While the box is unfocused, its first click is swallowed and only gives focus, so
            // that click cannot place a caret that would undo the select-all.
            PreviewMouseDown += OnPreviewMouseDown;
            LostFocus += OnLostFocus;
        }

        private void OnPreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            var text = e.Text;

            e.Handled = !Regex.IsMatch(text, @"^[0-9A-Fa-f]+$"); // hex digits only
        }

        private void OnLostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            PreviewMouseDown += OnPreviewMouseDown;
        }

        private void OnPreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Focus();
            e.Handled = true;
        }

        private void OnGotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            SelectAll();
            // Detaching lets later clicks place the caret normally; LostFocus reattaches the
            // handler for the next entry.
            PreviewMouseDown -= OnPreviewMouseDown;
        }
    }
}
