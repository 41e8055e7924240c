/*
 * Plain data holders describe a combo box over a bit field: caption, start bit, bit length, and
 * labelled byte choices.
 */
using System.Collections.Generic;

namespace RenbeMex
{
    public class BitComboBoxItem
    {
        public BitComboBoxItem()
        {
        }
        public string Description { get; set; }
        public byte Value { get; set; }
    }
    public class BitComboBox
    {
        public BitComboBox()
        { 
            // Starts empty, so items can be added without a null check.
            Items = new List<BitComboBoxItem>();
        }
        public string Content { get; set; }
        public int StartBit { get; set; }
        public int BitLength { get; set; }
        public List<BitComboBoxItem> Items { get; set; }
    }
}
