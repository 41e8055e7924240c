namespace RenbeMex
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows.Data;
    using WpfClassLibrary.DataModel;

    /// <summary>
    /// Shows a message of a PageViewer2 list as "Name(0xId)" and records it for the search box:
    /// the parameter names the list (1 CAN Tx, 2 CAN Rx, 5 LIN Tx, 6 LIN Rx), which keeps the
    /// upper-case names in list order; the key 2 higher keeps the ids as upper-case hex.
    /// </summary>
    public class MessageNameIdConverter : IValueConverter
    {
        public static Dictionary<int, List<string>> message_TxRx = new Dictionary<int, List<string>>
        {
            { 1, new List<string>() }, { 2, new List<string>() }, { 3, new List<string>() }, { 4, new List<string>() },
            { 5, new List<string>() }, { 6, new List<string>() }, { 7, new List<string>() }, { 8, new List<string>() },
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string name;
            int id;
            if (value is OldDbcMessage)
            {
                name = (value as OldDbcMessage).MessageName;
                id = (value as OldDbcMessage).MessageId;
            }
            else if (value is WelreTia.LdfMessage)
            {
                name = (value as WelreTia.LdfMessage).MessageName;
                id = (value as WelreTia.LdfMessage).MessageId;
            }
            else
            {
                return value;
            }
            int key = int.Parse(parameter.ToString());
            lock (message_TxRx)
            {
                if (!message_TxRx[key].Contains(name.ToUpper()))
                {
                    message_TxRx[key].Add(name.ToUpper());
                    message_TxRx[key + 2].Add(id.ToString("X"));
                }
            }
            return string.Format("{0}(0x{1:X})", name, id);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
