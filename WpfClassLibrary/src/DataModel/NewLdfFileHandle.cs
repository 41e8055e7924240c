/*
 * Holds an LDF file model that XmlSerializer writes under the root element LdfFile, with a name,
 * transmit and receive message lists, schedules keyed by string, and a list of schedule names.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using ConfigMode.Common;

namespace WpfClassLibrary.DataModel
{
    [XmlRoot("LdfFile")]
    public class NewLdfFileHandle
    {
        /// <summary>
        /// Every collection starts empty rather than null, so a new instance can be filled right
        /// away.
        /// </summary>
        public NewLdfFileHandle()
        {
            TxMessageItems = new ObservableCollection<NewLdfMessage>();
            RxMessageItems = new ObservableCollection<NewLdfMessage>();
            LdfScheduleGroup = new SerializableDictionary<string, LdfSchedule>();
            ScheduleNameList = new ObservableCollection<string>();
        }

        /// <summary>
        /// These are static, so every instance shares them and XmlSerializer skips them; both start
        /// null.
        /// </summary>
        public static HashSet<string> NodeNameItems = null;
        public static string PaddingValue = null;

        [XmlElement("LdfName")]
        public string LdfFileName { get; set; }

        [XmlArray("TxMessageItems"), XmlArrayItem("LdfMessage")]
        public ObservableCollection<NewLdfMessage> TxMessageItems { get; set; }

        [XmlArray("RxMessageItems"), XmlArrayItem("LdfMessage")]
        public ObservableCollection<NewLdfMessage> RxMessageItems { get; set; }

        public SerializableDictionary<string, LdfSchedule> LdfScheduleGroup { get; set; }

        public ObservableCollection<string> ScheduleNameList { get; set; }
    }
}
