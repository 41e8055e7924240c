/*
 * Converts between strings and byte arrays in both directions using ASCII encoding, through
 * stateless static methods that create a new encoder on each call.
 */
using System.Linq;
using System.Text;

namespace WpfControls.SimpleMsg
{
    public class StrOASC
    {
        public static byte[] StrToASC(string value)
        {
            char[] charValue = value.ToArray();//转为字符数组 
            ASCIIEncoding asciiEncoding = new ASCIIEncoding();
            byte[] byteArray = new byte[charValue.Length];
            // Characters outside the 7-bit ASCII range come out as the '?' byte, so the result has
            // one byte per character.
            byteArray = asciiEncoding.GetBytes(charValue); //把数组从char型转换为byte型

            return byteArray;
        }
        /// <summary>
        /// 把ASCll转换为字符串
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ASCToStr(byte[]  value)
        {
            ASCIIEncoding asciiEncoding = new ASCIIEncoding();//创建一个新的 System.Text.ASCIIEncoding 实例

            // Each byte becomes one character, and bytes above 0x7F decode as '?'.
            string charValue = asciiEncoding.GetString(value);
            return charValue;
        }
    }
}
