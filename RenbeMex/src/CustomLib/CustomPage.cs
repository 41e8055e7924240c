/*
 * Serializable page holding its pixel size and the control records that ControlsResolver produces
 * and rebuilds.
 */
using RenbeMex.Controls;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace RenbeMex.CustomLib
{
    public class CustomPage
    {
        public CustomPage()
        {
            // Created here so addControl works on a freshly constructed page.
            this.Controls = new ObservableCollection<CustomControl>();
        }

        [XmlElement("PageHeight")]
        public int PageHeight { get; set; }

        [XmlElement("PageWidth")]
        public int PageWidth { get; set; }

        [XmlArray("Controls")]
        public ObservableCollection<CustomControl> Controls { get; set; }

        public void addControl(CustomControl control)
        {
            this.Controls.Add(control);
        }
    }
}
