/*
 * Kinds of tree node. XmlEnum writes each member as its digit, "0" to "4", rather than its name.
 */
using System.Xml.Serialization;

namespace WpfClassLibrary.DataModel
{
    public enum TreeNodeType
    {
        [XmlEnum("0")]
        NodeStart,
        [XmlEnum("1")]
        NodeRoot,
        [XmlEnum("2")]
        NodeChapter,
        [XmlEnum("3")]
        NodeCategory,
        [XmlEnum("4")]
        NodeTestCase,
    };
}
