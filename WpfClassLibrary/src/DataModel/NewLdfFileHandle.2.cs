/*
 * Describes an LDF file in its current XML form: file name, transmitted and received NewLdfMessage
 * lists, schedules keyed by name, and a separate list of schedule names. Root and element names
 * are the same as OldLdfFileHandle's, which holds OldLdfMessage instead, and
 * NewLdfMessage.ConvertFromOldLdfMessage turns one message type into the other. The constructor
 * fills every collection, so a new instance is empty rather than null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using ConfigMode.Common;
using WpfClassLibrary.Common;

namespace WpfClassLibrary.DataModel
{
    [XmlRoot("LdfFile")]
    public class NewLdfFileHandle
    {
        private string _ldfFileName;
        private ObservableCollection<NewLdfMessage> _transmitterMessageGroup;
        private ObservableCollection<NewLdfMessage> _receiverMessageGroup;
        private SerializableDictionary<string, LdfSchedule> _ldfScheduleGroup;
        private ObservableCollection<string> _scheduleNameList;

        /// <summary>
        /// Static, so it is shared by all instances and left out by XmlSerializer. It is null until
        /// assigned elsewhere.
        /// </summary>
        public static HashSet<string> NodeNameItems;
        public static string PaddingValue;
        public NewLdfFileHandle()
        {
            TxMessageItems = new ObservableCollection<NewLdfMessage>();
            RxMessageItems = new ObservableCollection<NewLdfMessage>();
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
        public ObservableCollection<NewLdfMessage> TxMessageItems
        {
            get { return _transmitterMessageGroup; }
            set { _transmitterMessageGroup = value; }
        }

        [XmlArray("RxMessageItems"), XmlArrayItem("LdfMessage")]
        public ObservableCollection<NewLdfMessage> RxMessageItems
        {
            get { return _receiverMessageGroup; }
            set { _receiverMessageGroup = value; }
        }

        /// <summary>
        /// Has no XML attribute, so its element takes the property name. Nothing in this class ties
        /// these keys to ScheduleNameList; the two agree only where callers change both.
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
