/*
 * Builds bindable lists of labels, each "$" plus the value as at least two uppercase hex digits,
 * counting up from zero.
 */
using System.Windows;
using System.Collections.ObjectModel;

namespace GarvoLor
{
    public class eSubIDItems : ObservableCollection<string>
    {
        //default subID generator
        public eSubIDItems()
        {
            // Yields 128 labels, "$00" to "$7F".
            for (byte value = 0; value < 0x80; value++)
                this.Add("$" + (value.ToString("X2")));
        }
        //dynamic ID generator
        public eSubIDItems(int maxValue)
        {
            // Zero or negative maxValue leaves the list empty, and 256 or more gives three digits,
            // e.g. 300 becomes "$12C".
            for (int value = 0; value < maxValue; value++)
                this.Add("$" + (value.ToString("X2")));
        }
    }
}
