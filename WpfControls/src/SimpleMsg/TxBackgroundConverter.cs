/*
 * Colours a transmit indicator: true gives a ForestGreen brush and false gives White. ConvertBack
 * throws NotImplementedException, so bindings must be one-way.
 */
using System;
using System.Windows.Data;

namespace WpfControls.SimpleMsg
{
    public class TxBackgroundConverter : IValueConverter
    { 
        public object Convert(object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            //在位置变为true的时候
            bool ele = (bool)value;
            // A null or non-bool value makes the cast above throw.
            if (ele)
            {
                return System.Windows.Media.Brushes.ForestGreen;
            }
            else
            {
                return System.Windows.Media.Brushes.White;
            }
        }
        public object ConvertBack(object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
