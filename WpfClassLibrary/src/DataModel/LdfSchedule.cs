/*
 * Holds one named schedule as an XML-serializable object: a name plus an ordered list of ScheMsg
 * entries. The LDF file handles store these in their LdfScheduleGroup, keyed by string.
 */
using System.Xml.Serialization;
using System.Collections.ObjectModel;

namespace WpfClassLibrary.DataModel
{
    public class LdfSchedule
    {
        private string _scheduleName;
        private ObservableCollection<ScheMsg> _scheMsgItems;
        /// <summary>
        /// The list is created here so a new schedule starts empty rather than null; callers can
        /// still replace it through the setter, null included.
        /// </summary>
        public LdfSchedule()
        {
            ScheMsgItems = new ObservableCollection<ScheMsg>();
        }

        [XmlElement("ScheduleName")]
        public string ScheduleName
        {
            get { return _scheduleName; }
            set { _scheduleName = value; }
        }

        [XmlArray("ScheMsgItems")]
        public ObservableCollection<ScheMsg> ScheMsgItems
        {
            get
            {
                return _scheMsgItems;
            }
            set { _scheMsgItems = value; }
        }
    }
}
