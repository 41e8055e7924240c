/*
 * Maps a bool to Visibility the inverted way: false shows the element, true collapses it, and
 * converting back gives null.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace WpfControls.SimpleMsg
{
    public class Bool2VisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or non-bool value makes this cast throw.
            if ((bool)value == false)
                return Visibility.Visible;
            else return Visibility.Collapsed;

        }
        public object ConvertBack(object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
