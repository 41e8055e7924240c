/*
 * Top-level saved project: a page name, its single page of controls, and the script text.
 */
using System.Xml.Serialization;

namespace RenbeMex.CustomLib
{
    public class CustomProject
    {
        [XmlElement("PageName")]
        public string PageName { get; set; }

        [XmlElement("Page")]
        public CustomPage Page { get; set; }

        [XmlElement("Script")]
        public string Script { get; set; }
    }
}
