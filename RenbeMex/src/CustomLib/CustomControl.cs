/*
 * Serializable record of one designer control, written by
 * ControlsResolver.frameworkElement2CustomControl and read back by resolve(CustomControl); Type
 * decides which other properties are meaningful.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace RenbeMex.CustomLib
{
    public class CustomControl
    {
        [XmlElement("Type")]
        public string Type { get; set; }

        [XmlElement("Name")]
        public string Name { get; set; }

        [XmlElement("Height")]
        public double Height { get; set; }

        [XmlElement("Width")]
        public double Width { get; set; }

        [XmlElement("Top")]
        public double Top { get; set; }

        [XmlElement("Left")]
        public double Left { get; set; }

        [XmlElement("Text")]
        public string Text { get; set; }

        [XmlElement("Color")]
        public string Color { get; set; }

        /// <summary>
        /// Zero means unset and is replaced by 18 when the control is rebuilt.
        /// </summary>
        [XmlElement("FontSize")]
        public double FontSize { get; set; }

        /// <summary>
        /// OpenType weight number such as 400 or 700; zero means unset and becomes 400 on rebuild.
        /// </summary>
        [XmlElement("FontWeight")]
        public int FontWeight { get; set; }

        [XmlElement("Content")]
        public string Content { get; set; }

        [XmlElement("MinValue")]
        public double MinValue { get; set; }

        [XmlElement("MaxValue")]
        public double MaxValue { get; set; }

        [XmlElement("ComboBoxSelectedIndex")]
        public int ComboBoxSelectedIndex { get; set; }

        /// <summary>
        /// Filled only for ComboBox records; for other types it stays null.
        /// </summary>
        [XmlArray("ComboBoxItems")]
        public ObservableCollection<CustomControlComboBoxItem> ComboBoxItems { get; set; }
    }

    public class CustomControlComboBoxItem
    {
        [XmlElement("Content")]
        public string Content { get; set; }
    }
}
