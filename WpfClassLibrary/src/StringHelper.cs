using System.Text.RegularExpressions;

namespace WpfClassLibrary
{
    /// <summary>
    /// 字符串帮助类
    /// </summary>
    public class StringHelper
    {
        /// <summary>
        /// 是否是合法的16进制字符串
        /// </summary>
        /// <param name="aHex"></param>
        /// <returns></returns>
        public static bool IsIllegalHexadecimal(string aHex)
        {

            // True only for one or more hex digits with no 0x prefix; an empty string returns
            // false.
            return Regex.IsMatch(aHex, "^[0-9A-Fa-f]+$");

        }
        /// <summary>
        /// 是否是合法的整数字符串
        /// </summary>
        /// <param name="aHex"></param>
        /// <returns></returns>
        public static bool IsIllegalNumber(string aHex)
        {
            // True only for ASCII digits 0-9; a sign or an empty string returns false.
            return Regex.IsMatch(aHex, "^[0-9]+$");
        }
    }
}
