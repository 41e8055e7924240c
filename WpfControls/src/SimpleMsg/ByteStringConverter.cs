/*
 * Shows a byte as two uppercase hex digits and parses edited text back into a byte.
 */
using System;
using System.Windows.Data;

namespace WpfControls.SimpleMsg
{
    class ByteStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // PadLeft keeps the leading zero, so 10 becomes "0A" rather than "A".
            return System.Convert.ToString((byte)value, 16).ToUpper().PadLeft(2, '0');
        }
        
        public object ConvertBack(object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                string hex = value as string;
                return System.Convert.ToByte(hex, 16);
            }
            catch
            {
                // Text that is not hex, or is above FF, gives 0 here instead of an error reaching
                // the binding.
                return 0;
            }
            

        }
    }
}
