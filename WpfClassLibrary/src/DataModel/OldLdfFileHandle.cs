/*
 * Describes an LDF file in the older XML form, built on OldLdfMessage, whose signals are held in a
 * dictionary keyed by string. Apart from the message type, its layout matches NewLdfFileHandle:
 * same root, element names, schedule dictionary and schedule name list. The same XML elements
 * therefore map to either class. The constructor creates all four collections, so a new instance
 * is empty instead of null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using ConfigMode.Common;
using WpfClassLibrary.Common;

namespace WpfClassLibrary.DataModel
{
    [XmlRoot("LdfFile")]
    public class OldLdfFileHandle
    {
        private string _ldfFileName;
        private ObservableCollection<OldLdfMessage> _transmitterMessageGroup;
        private ObservableCollection<OldLdfMessage> _receiverMessageGroup;
        private SerializableDictionary<string, LdfSchedule> _ldfScheduleGroup;
        private ObservableCollection<string> _scheduleNameList;

        /// <summary>
        /// Static fields are shared by all instances, stay null until assigned elsewhere, and are
        /// not written by XmlSerializer.
        /// </summary>
        public static HashSet<string> NodeNameItems;
        public static string PaddingValue;
        public OldLdfFileHandle()
        {
            TxMessageItems = new ObservableCollection<OldLdfMessage>();
            RxMessageItems = new ObservableCollection<OldLdfMessage>();
            LdfScheduleGroup = new SerializableDictionary<string, LdfSchedule>();
            ScheduleNameList = new ObservableCollection<string>();
        }

        [XmlElement("LdfName")]
        public string LdfFileName
        {
            get { return _ldfFileName; }
            set { _ldfFileName = value; }
        }

        [XmlArray("TxMessageItems"), XmlArrayItem("LdfMessage")]
        public ObservableCollection<OldLdfMessage> TxMessageItems
        {
            get { return _transmitterMessageGroup; }
            set { _transmitterMessageGroup = value; }
        }

        [XmlArray("RxMessageItems"), XmlArrayItem("LdfMessage")]
        public ObservableCollection<OldLdfMessage> RxMessageItems
        {
            get { return _receiverMessageGroup; }
            set { _receiverMessageGroup = value; }
        }

        /// <summary>
        /// Holds schedules keyed by name. This class never links those keys to ScheduleNameList, so
        /// the two agree only if callers keep them in step.
        /// </summary>
        public SerializableDictionary<string, LdfSchedule> LdfScheduleGroup
        {
            get
            {
                return _ldfScheduleGroup;
            }
            set { _ldfScheduleGroup = value; }
        }

        public ObservableCollection<string> ScheduleNameList
        {
            get
            {
                return _scheduleNameList;
            }
            set { _scheduleNameList = value; }
        }
    }
}
