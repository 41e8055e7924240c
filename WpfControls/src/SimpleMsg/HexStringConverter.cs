/*
 * Shows an int as lowercase hex with no padding, so 255 becomes "ff", and parses hex text back,
 * treating empty text as 0.
 */
using System;
using System.Windows.Data;

namespace WpfControls.SimpleMsg
{
    public class HexStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            return System.Convert.ToString((int)value, 16);
        }
        public object ConvertBack(object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            string hex = value as string;
            if (hex == "")
            { 
                return 0;
            }
            // Text that is not hex throws from Convert.ToInt32.
            return System.Convert.ToInt32(hex, 16);
        }
    }
}
