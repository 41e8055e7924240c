using System;
using System.Globalization;
using System.Windows.Data;

namespace WpfControls.SimpleMsg
{
    /// <summary>
    /// Between a rate of eCanBaudRateTypes or eLinBaudRateTypes (Baud_500000) and the Tag of a
    /// rate box item ("500000"); an item with no such rate selects nothing.
    /// </summary>
    public class BaudTagConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString().Replace("Baud_", "");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string name = "Baud_" + value;
            return Enum.IsDefined(targetType, name) ? Enum.Parse(targetType, name) : Binding.DoNothing;
        }
    }
}
