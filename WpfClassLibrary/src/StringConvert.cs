/*
 * Parses text to decimal and also accepts exponent notation, such as "1.5E-3" giving 0.0015, which
 * Convert.ToDecimal(string) rejects. Null input throws.
 */
using System;

namespace WpfClassLibrary
{
    /// <summary>
    /// 字符转换相关
    /// </summary>
    public class StringConvert
    {

        public static decimal StringToDecimal(String Data)
        {

            if (Data.Contains("E") || Data.Contains("e"))
            {
                return Convert.ToDecimal(decimal.Parse(Data.ToString(), System.Globalization.NumberStyles.Float));
            }
            return Convert.ToDecimal(Data);

        }



    }
}
