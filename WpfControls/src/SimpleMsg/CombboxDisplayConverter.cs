/*
 * Supplies the combo box text for an item: a FendarenNeoDevice shows its DeviceString, any other
 * object its ToString, and null an empty string.
 */
using System;
using System.Linq;
using System.Windows.Data;

namespace WpfControls.SimpleMsg
{
    public class CombboxDisplayConverter:IValueConverter
    {
        
        public object Convert(object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return "";
            string type = value.GetType().ToString();
            // The device is recognised by matching its runtime type name as text, not by a type
            // test.
            if (type.Contains("FendarenNeoDevice"))
            {
                return (value as WelreTia.FendarenNeoDevice).DeviceString;
            }
            else
            {
                return value.ToString();
            }
        }
        public object ConvertBack(object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            return "";
        }
    }
}
