/*
 * Turns bound booleans into display text for the signal passed as the converter parameter, either
 * as a matching value description or as a scaled number with its unit; it converts one way only.
 */
namespace RenbeMex
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using FendarenCommon;
    using DbcSignal = WpfClassLibrary.DataModel.DbcSignal;

    public class BitTextConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            long total = 0;
            DbcSignal signal = parameter as DbcSignal;
            string res = "Unknown";

            for (int i = 0; i < values.Length; i++)
            {
                // Unlike BitByteConverter, values[0] is the least significant bit here, so
                // true,true,false gives 3.
                total += System.Convert.ToInt64((bool)values[i]) << i;
            }

            if (signal.ValueItems.Count > 0)
            {
                foreach (var item in signal.ValueItems)
                {
                    if ((long)item.Value == total)
                    {
                        res = item.Description;
                        break;
                    }
                }

            }
            else
            {
                // With total 3, Offset 1 and Factor 0.5 this yields 2.5, then a space, then Unit.
                res = (signal.Offset + total * signal.Factor).ToString() + " " + signal.Unit;
            }

            return res;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
