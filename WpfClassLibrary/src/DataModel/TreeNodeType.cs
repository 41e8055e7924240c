using System.Xml.Serialization;

namespace WpfClassLibrary.DataModel
{
    /// <summary>
    /// Serialized as the digits 0 to 4; renaming members leaves saved files readable.
    /// </summary>
    public enum TreeNodeType
    {
        [XmlEnum(Name = "0")]
        NodeStart,
        [XmlEnum(Name = "1")]
        NodeRoot,
        [XmlEnum(Name = "2")]
        NodeChapter,
        [XmlEnum(Name = "3")]
        NodeCategory,
        [XmlEnum(Name = "4")]
        NodeTestCase,
        // The port tree: the view model sets Device/CAN, the window tests Title/Page, the tree
        // tests device/Item, so each group names one value.
        Root,
        Chapter,
        Title,
        Device = Title,
        device = Title,
        Page,
        CAN = Page,
        Item = Page,
    }
}
