namespace RenbeMex
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows.Data;
    using WpfClassLibrary.DataModel;

    /// <summary>
    /// Shows a message of a PageViewer2 list as "Name(0xId)". message_TxRx is the search box's
    /// table, which Fill sets from the lists of the page whose search box is used.
    /// </summary>
    public class MessageNameIdConverter : IValueConverter
    {
        public static Dictionary<int, List<string>> message_TxRx = new Dictionary<int, List<string>>
        {
            { 1, new List<string>() }, { 2, new List<string>() }, { 3, new List<string>() }, { 4, new List<string>() },
            { 5, new List<string>() }, { 6, new List<string>() }, { 7, new List<string>() }, { 8, new List<string>() },
        };

        /// <summary>
        /// Sets key (1 CAN Tx, 2 CAN Rx, 5 LIN Tx, 6 LIN Rx) to the upper-case names of a page
        /// list's messages and key + 2 to their ids as upper-case hex, both in list order, so the
        /// index the search finds is the message's index in that list.
        /// </summary>
        public static void Fill(int key, IEnumerable messages)
        {
            message_TxRx[key].Clear();
            message_TxRx[key + 2].Clear();
            foreach (object message in messages)
            {
                string name;
                int id;
                NameId(message, out name, out id);
                message_TxRx[key].Add(name.ToUpper());
                message_TxRx[key + 2].Add(id.ToString("X"));
            }
        }

        private static bool NameId(object value, out string name, out int id)
        {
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
                name = "";
                id = 0;
                return false;
            }
            return true;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string name;
            int id;
            if (!NameId(value, out name, out id))
            {
                return value;
            }
            return string.Format("{0}(0x{1:X})", name, id);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
