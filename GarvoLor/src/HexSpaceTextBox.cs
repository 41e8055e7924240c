using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RenbeMex;
namespace GarvoLor
{
    public class HexSpaceTextBox : HexTextBox
    {
        public HexSpaceTextBox()
        {
            // The base filter has already rejected a space, so this one also takes handled input.
            AddHandler(PreviewTextInputEvent, new TextCompositionEventHandler(OnPreviewTextInput), true);
        }
        /// <summary>
        /// Rejects the whole input chunk if any character is not a hex digit or a space. Empty text
        /// is rejected as well.
        /// </summary>
        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            string input = e.Text;
            e.Handled = !Regex.IsMatch(input, @"^[0-9A-Fa-f ]+$");
        }
    }
}
