/*
 * Shows a byte as eight bar-separated bits, most significant first, from a lookup table filled
 * once for all 256 values, and parses such text back into a byte.
 */
namespace RenbeMex
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;
    using System.Windows;
    using System.Windows.Data;
    using FendarenCommon;

    public class ByteBinaryStringConverter : IValueConverter
    {
        public static Dictionary<byte, string> s_binaryStringItems;
        static ByteBinaryStringConverter()
        {
            s_binaryStringItems = new Dictionary<byte, string>();
            StringBuilder strBuild;
            // A byte counter can never exceed 255, so the condition i <= 255 would never end; the
            // loop stops at 254, and 255 is added after it.
            for (byte i = 0; i < 255; i++)
            {
                strBuild = new StringBuilder(System.Convert.ToString(i, 2).PadLeft(8, '0'));
                strBuild.Replace("0", " 0 |");
                strBuild.Replace("1", " 1 |");
                // At this point 5 has become " 0 | 0 | 0 | 0 | 0 | 1 | 0 | 1 |", and dropping the
                // final bar leaves a trailing space.
                strBuild.Remove(strBuild.Length - 1, 1);
                s_binaryStringItems.Add(i, strBuild.ToString());
            }

            s_binaryStringItems.Add(255, " 1 | 1 | 1 | 1 | 1 | 1 | 1 | 1 ");
        }


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            byte bValue = (byte)value;
            return s_binaryStringItems[bValue];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string strValue = value as string;
            // An empty string maps to zero; any other text goes to base-2 parsing once the bars and
            // spaces of the " 0 | 1 | …" form are removed.
            if(strValue == "")
            {
                return (byte)0;
            }
            return System.Convert.ToByte(strValue.Replace("|", "").Replace(" ", ""), 2);
        }
    }
}
