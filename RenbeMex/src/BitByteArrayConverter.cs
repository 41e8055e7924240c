/*
 * Packs a flat run of bound booleans into a byte array, and unpacks such an array back into
 * booleans, eight per byte. The first boolean of each group is the most significant bit. Convert
 * and ConvertBack use the same bit order, so a round trip returns the same values.
 */
namespace RenbeMex
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;

    public class BitByteArrayConverter: IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            byte[] resBytes;
            byte b;
            byte resByte=0;
            List<byte> listBytes = new List<byte>();
            // Only whole groups of eight are read: with 12 values, byteCounts is 1 and the last
            // four are ignored.
            int byteCounts = values.Length / 8;
            for (int i = 0;i<byteCounts; i++)
            {
                resByte = 0;
                for (int j = 8 * i; j < 8+8 * i; j++)
                {
                    b = System.Convert.ToByte((bool)values[j]);
                    resByte += (byte)(b << (7 - j % 8));
                }

                listBytes.Add(resByte);
            }

            resBytes = listBytes.ToArray();
            return resBytes;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            byte[] byteValues = (byte[])value;
            int length = byteValues.Length;
            List<object> listObjs = new List<object>();
            for (int i = 0; i < length; i++)
            {
                for (int j = 0, mask = 0x80; j < 8; j++, mask >>= 1)
                {
                    listObjs.Add(((byteValues[i] & mask) == 0) ? false : true);
                }
            }

            object[] res = listObjs.ToArray();
            return res;
        }
    }
}
