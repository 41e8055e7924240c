/*
 * Pairs a text run with WPF brushes for its colours; each constructor sets the fields it is given
 * and leaves the rest at their defaults.
 */
using System.Windows.Media;

namespace LanviNo.Classes
{
	public class RichTextStyle
    {
        /// <summary>
        /// Stays null unless the three-argument constructor supplies one.
        /// </summary>
        public Brush Background = null;
        public string Text = "";
        public Brush Foreground = Brushes.Black;

        public RichTextStyle(string text)
        {
            Text = text;
        }

        public RichTextStyle(string text, Brush foreground)
        {
            Text = text;
            Foreground = foreground;
        }

        public RichTextStyle(string text, Brush foreground, Brush background)
        {
            Text = text;
            Foreground = foreground;
            Background = background;
        }
    }
}
