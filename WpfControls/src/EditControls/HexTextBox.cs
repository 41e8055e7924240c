/*
 * A text box for up to eight hex digits that selects all its text on focus, and catches the first
 * click while unfocused so that click cannot undo the selection.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using System.Text.RegularExpressions;

namespace WpfControls.EditControls
{
    public class HexTextBox : TextBox
    {
        public HexTextBox()
        {
            this.MaxLength = 8;
            this.MinWidth = 30;
            this.PreviewTextInput += OnPreviewTextInput;
            this.GotFocus += OnGotFocus;
            this.PreviewMouseDown += OnPreviewMouseDown;
            this.LostFocus += OnLostFocus;
        }

        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var newText = e.Text;
            // Typed text must consist entirely of hex digits, or marking it handled drops it.
            e.Handled = !Regex.IsMatch(newText, "^[0-9A-Fa-f]+$");
        }

        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            // Re-arms the first-click handler for the next entry.
            this.PreviewMouseDown += OnPreviewMouseDown;
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Focus();
            e.Handled = true;
        }

        private void OnGotFocus(object sender, RoutedEventArgs e)
        {
            this.SelectAll();
            // While focused, clicks place the caret normally.
            this.PreviewMouseDown -= OnPreviewMouseDown;
        }
    }
    
}
