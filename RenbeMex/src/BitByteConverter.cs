/*
 * Combines exactly eight bound booleans into one byte, with values[0] as the most significant bit,
 * and splits a byte back into eight booleans in the same order.
 */
namespace RenbeMex
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    public class BitByteConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            byte resByte = 0;
            byte b;
            for (int i = 0; i < 8; i++)
            {
                b = System.Convert.ToByte((bool)values[i]);
                // Each index sets its own bit, so the sum never carries: true at indexes 0 and 7
                // gives 0x81.
                resByte += (byte)(b << (7 - i));
            }

            return resByte;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            byte byteValue = (byte)value;
            object[] res = new object[8];
            for (int i = 0, mask = 0x80; i < 8; i++, mask >>= 1)
            {
                res[i] = ((byteValue & mask) == 0) ? false : true;
            }

            return res;
        }
    }
}
