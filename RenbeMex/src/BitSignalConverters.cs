namespace RenbeMex
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;
    using WpfClassLibrary.DataModel;

    /// <summary>
    /// The signal editors of BitsTx write into the frame's bits (one way, to the bits): the bits
    /// arrive lowest first, one per bit of the signal.
    /// </summary>
    public abstract class BitSignalConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            if (value == null) return null;
            long raw = Raw(value, (DbcSignal)parameter);
            return Enumerable.Range(0, targetTypes.Length).Select(i => (object)(((raw >> i) & 1) == 1)).ToArray();
        }

        protected abstract long Raw(object value, DbcSignal signal);
    }

    /// <summary>
    /// A chosen named value (DbcSignalValueItem) to the signal's bits.
    /// </summary>
    public class BitComboConverter : BitSignalConverter
    {
        protected override long Raw(object value, DbcSignal signal)
        {
            return ((DbcSignalValueItem)value).Value;
        }
    }

    /// <summary>
    /// A physical value to the signal's bits: raw = (value − Offset) / Factor, rounded and cut to
    /// SignalSize bits.
    /// </summary>
    public class BitNumericConverter : BitSignalConverter
    {
        protected override long Raw(object value, DbcSignal signal)
        {
            decimal factor = signal.Factor == 0 ? 1 : signal.Factor;
            long raw = (long)Math.Round(((decimal)value - signal.Offset) / factor);
            return signal.SignalSize >= 64 ? raw : raw & ((1L << signal.SignalSize) - 1);
        }
    }

    /// <summary>
    /// A lamp's bits (lowest first) to the status MyLed shows: 1 red, 2 green, 0 off.
    /// </summary>
    public class BitLedConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            LedInfo led = (LedInfo)parameter;
            long raw = 0;
            for (int i = 0; i < values.Length; i++)
            {
                raw |= System.Convert.ToInt64(values[i] is bool && (bool)values[i]) << i;
            }
            if (raw == led.LedRedValue) return 1;
            if (raw == led.LedGreenValue) return 2;
            return 0;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
