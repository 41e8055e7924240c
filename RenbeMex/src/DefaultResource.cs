/*
 * Shared constants, converter instances, thicknesses and a brush, exposed as static members so
 * that controls such as BitsRx can use them in code-built bindings and elements without looking up
 * resources.
 */
using System.Windows;
using System.Windows.Media;

namespace RenbeMex
{
    public class DefaultResource
    {
        #region public constant
        public const byte kDefault = 0x00;
        public const byte kDefaultDlc = 0x08;
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public DefaultResource()
        {

        }

        #region public converter

        /// <summary>
        /// Each converter is a single static instance, shared by every binding that uses it.
        /// </summary>
        public static readonly BitByteConverter kByteBitConverter = new BitByteConverter();

        public static readonly BitByteArrayConverter kBitByteArrayConverter = new BitByteArrayConverter();

        public static readonly BitTextConverter kBitTextConverter = new BitTextConverter();

        public static readonly BitComboConverter kBitComboConverter = new BitComboConverter();

        public static readonly BitNumericConverter kBitNumericConverter = new BitNumericConverter();

        /// <summary>
        /// BitsRx uses kBitLedConverter for LED state bindings and kBitTextConverter for signal
        /// text boxes, passing the LED item or the signal as the converter parameter.
        /// </summary>
        public static readonly BitLedConverter kBitLedConverter = new BitLedConverter();
        #endregion

        #region public readonly resource
        /// <summary>
        /// Thickness is a value type, so each assignment copies it; the brush, in contrast, is one
        /// object shared by every border that uses it.
        /// </summary>
        public static readonly Thickness kDefaultBorderThickness = new Thickness(1);
        public static readonly Thickness kDefaultPanelThickness = new Thickness(3);
        public static readonly Thickness kDefaultThickness0 = new Thickness(0);
        public static readonly SolidColorBrush kDefaultBrush = new SolidColorBrush(Colors.Black);
        #endregion
    }
}
