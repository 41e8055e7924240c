/*
 * Two one-way bool converters for status indicators. The first turns true into a stroke thickness
 * of 1.0 and false into 0.0, so an ellipse outline is drawn only while the flag is set. The second
 * gives an OrangeRed background for true and White for false. ConvertBack throws
 * NotImplementedException in both, so bindings that use them must be one-way.
 */
using System;
using System.Windows.Data;

namespace WpfControls.SimpleMsg
{
    public class EllipseStrokeThicknessConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            bool ele = (bool)value;
            if (ele)
            {
                // The value is a double so that it fits a StrokeThickness binding.
                return 1.0;
            }
            else { return 0.0; }
        }
        public object ConvertBack(object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
    public class ErBackgroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            //在位置变为true的时候
            bool ele = (bool)value;
            if (ele)
            {
                return System.Windows.Media.Brushes.OrangeRed;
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
