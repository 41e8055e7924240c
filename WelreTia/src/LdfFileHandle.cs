/*
 * Parses a LIN description (LDF) text file with regular expressions into frames, their signals
 * with value encodings, and schedule tables, all held in XML-serializable collections. LoadLdfFile
 * strips comments and finds each frame block. It builds comma-joined signal descriptions that
 * LdfMessage.LoadLdfMessage turns into DbcSignal entries, then fills in value tables and ranges
 * from the signal encoding types. Schedule table bodies are handed to LdfSchedule.LoadLdfSchedule,
 * and frames are finally sorted into Tx and Rx lists. The static NodeNameItems and PaddingValue
 * are shared by every load and must be set before LoadLdfFile runs.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Xml;
using System.Xml.Serialization;
using WelreTia;
using WelreTia.Setting;
using WelreTia.JsonHandle;
using WpfClassLibrary;
using WpfClassLibrary.DataModel;
using ConfigMode.Common;
using ExceptionRecords;


namespace WelreTia
{
    [XmlRoot("LdfFile")]
    public class LdfFileHandle
    {
        /// <summary>
        /// A frame whose Transmitter is in this set goes to RxMessageItems; this must be non-null
        /// before LoadLdfFile is called.
        /// </summary>
        public static HashSet<string> NodeNameItems;
        /// <summary>
        /// Each LdfMessage copies this value during parsing, replacing its own "00" default.
        /// </summary>
        public static string PaddingValue;

        [XmlElement("LdfName")]
        public string LdfFileName
        {
            get { return ldfFileName; }
            set { ldfFileName = value; }
        }

        [XmlArray("TxMessageItems")]
        public ObservableCollection<LdfMessage> TxMessageItems
        {
            get { return txMessageItems; }
            set { txMessageItems = value; }
        }

        [XmlArray("RxMessageItems")]
        public ObservableCollection<LdfMessage> RxMessageItems
        {
            get { return rxMessageItems; }
            set { rxMessageItems = value; }
        }


        public SerializableDictionary<string, LdfSchedule> LdfScheduleGroup
        {
            get { return ldfScheduleGroup; }
            set { ldfScheduleGroup = value; }
        }
        public ObservableCollection<string> ScheduleNameList
        {
            get { return scheduleNameList; }
            set { scheduleNameList = value; }
        }
        string ldfFileName;
        ObservableCollection<LdfMessage> txMessageItems, rxMessageItems;
        SerializableDictionary<string, LdfSchedule> ldfScheduleGroup;
        ObservableCollection<string> scheduleNameList;
        /// <summary>
        /// Every collection is created up front so the loader can Clear and Add without null
        /// checks.
        /// </summary>
        public LdfFileHandle()
        {
            TxMessageItems = new ObservableCollection<LdfMessage>();
            RxMessageItems = new ObservableCollection<LdfMessage>();
            LdfScheduleGroup = new SerializableDictionary<string, LdfSchedule>();
            ScheduleNameList = new ObservableCollection<string>();
        }

        public void LoadLdfFile(string FilePath)
        {
            // For example, "Body.ldf" gives "Body".
            LdfFileName = System.IO.Path.GetFileNameWithoutExtension(FilePath);
            using (StreamReader read = new StreamReader(FilePath))
            {
                // Frames are keyed by ID, so two frames with the same ID make Add throw
                // ArgumentException and stop the load.
                Dictionary<int, LdfMessage> dicLdfMsgItems = new Dictionary<int, LdfMessage>();
                string[] replaceTos = new string[3] { " \"", "\" ", ";" };
                List<string> msgContentChip = new List<string>();
                read.BaseStream.Position = 0;
                string readAll = read.ReadToEnd();
                // Comments are removed first so that commented-out definitions are not matched
                // below.
                readAll = Regex.Replace(readAll, @"\/\/[^\n]*", "");// remove //xxx 
                readAll = Regex.Replace(readAll, @"\/\*[\s\S]*?\*\/", "");// remove /*xxx*/   
                // Matches each "name : id, publisher, size { body }" frame block, where size is
                // one digit from 0 to 8; the lazy body stops at the first '}', so bodies cannot
                // nest braces.
                MatchCollection mc = Regex.Matches(readAll, @".+:\s{0,}0{0,1}x{0,1}X{0,1}[0-9A-Fa-f]+,\s{0,}.+\s{0,},\s{0,}[0-8]\s{0,}\{[\s\S]*?\}");
                // This section is used in the second pass to map each signal to its encoding type.
                Match mEncoding = Regex.Match(readAll, @"Signal_representation\s\{[\s\S]*?\}");
                foreach (object mItem in mc)
                {
                    msgContentChip.Clear();
                    LdfMessage tmp_lm = new LdfMessage();
                    string msgTag = Regex.Match((mItem as Match).Value, @".+:\s{0,}0{0,1}x{0,1}X{0,1}[0-9A-Fa-f]+,\s{0,}.+\s{0,},\s{0,}[0-8]\s{0,}").Value.Replace("\t", "");
                    tmp_lm.MessageName = msgTag.Split(':')[0].Trim();
                    string xxx = msgTag.Split(':')[1];
                    // The text after the first colon is split as [0] id, [1] transmitter, [2]
                    // size; for example "Frame1: 0x10, Master, 2" gives ID 16, Transmitter
                    // "Master" and size 2.
                    string[] yyy = msgTag.Split(':')[1].Split(',');
                    tmp_lm.MessageSize = int.Parse(yyy[2].Trim());
                    tmp_lm.Transmitter = yyy[1].Trim();
                    // A "0x" or "0X" prefix is read as hex; anything else is parsed as decimal.
                    tmp_lm.MessageId = yyy[0].Trim().StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? Convert.ToInt32(yyy[0].Trim(), 16) : int.Parse(yyy[0].Trim());
                    // Each body entry has the form "signal, offset;" with an offset of one or two
                    // digits.
                    MatchCollection msgItems = Regex.Matches((mItem as Match).Value, @".+,\s{0,}\d{1,2}\s{0,};");
                    foreach (object msgItem in msgItems)
                    {
                        string msgContent = (msgItem as Match).Value.Replace("\t", "").Replace(";", "");
                        // Puts the offset in front of the signal's own definition found anywhere
                        // in the file; for example, body "Sig1, 8;" with "Sig1: 4, 0, Master,
                        // Slave1;" becomes "8,Sig1, 4, 0, Master, Slave1;" once the colon becomes
                        // a comma, so field 1 is the signal name.
                        msgContent = msgContent.Split(',')[1].Trim() + ","
                                + Regex.Match(readAll, @".+\b" + msgContent.Split(',')[0].Trim() + @"\s{0,}:\s{0,}\d{1,2},\s{0,}0{0,1}x{0,1}X{0,1}[0-9A-Fa-f]{1,}\s{0,},\s{0,}.+;").Value;
                        msgContent = msgContent.Replace(":", ",").Replace("\t", "");
                        msgContentChip.Add(msgContent);
                    }
                    // Turns every description into a DbcSignal, and may mark the frame as Tx.
                    tmp_lm.LoadLdfMessage(msgContentChip);
                    dicLdfMsgItems.Add(tmp_lm.MessageId, tmp_lm);
                    // A second pass is needed because encodings are attached to signals that must
                    // already be in SignalGroup.
                    foreach (object msgItem in msgItems)
                    {
                        string msgContent = (msgItem as Match).Value.Replace("\t", "").Replace(";", "");
                        string SignalTag = msgContent.Split(',')[0].Trim();
                        // Finds the encoding type whose signal list contains this signal; the name
                        // is matched whole, so a signal whose name lies within another's is not
                        // taken for it.
                        Match mSignalInfo = Regex.Match(mEncoding.Value, @"[A-Za-z0-9_]{1,}\s{0,}:\s{0,}[^;]*?\b" + SignalTag + @"\b");
                        // Signals listed under no encoding type are dropped, so SignalGroup keeps
                        // only encoded signals.
                        if (mSignalInfo.Value == "")
                        {
                            dicLdfMsgItems[tmp_lm.MessageId].SignalGroup.Remove(SignalTag);
                            continue;
                        }
                        string ss = mSignalInfo.Value.Split(':')[0].Trim();

                        // Takes the first "typeName { ... }" block anywhere in the text as that
                        // type's encoding entries.
                        var mSignalEncoding = Regex.Match(readAll, ss + @"\s{0,}\{[\s\S]*?\}");
                        string[] needed = mSignalEncoding.Value.Replace("{", "").Replace("}", "").Replace(ss, "").Split(';');
                        // No matching block gives an empty Value, which splits into one blank
                        // element, so the signal is removed as well.
                        if (needed.Length == 0 || (needed.Length == 1 && needed[0].Trim() == ""))
                        {
                            dicLdfMsgItems[tmp_lm.MessageId].SignalGroup.Remove(SignalTag);
                            continue;
                        }
                        foreach (var EncodingChip in needed)
                        {
                            if (EncodingChip.Trim() == "")
                                continue;
                            // Quotes are removed before splitting; for example, logical_value, 1,
                            // "On" becomes ["logical_value", " 1", " On"].
                            string neededStr = EncodingChip.Trim().Replace("\t", "").Replace("\"", "");
                            string[] neededItem = neededStr.Split(',');
                            if (neededItem[0].Trim() == "logical_value")
                            {
                                // Every logical_value line adds one more label and value pair,
                                // with the value read as hex after a "0x" prefix and as decimal
                                // otherwise.
                                var ss1 = new DbcSignalValueItem(neededItem[2], neededItem[1].Trim().StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? Convert.ToInt32(neededItem[1].Trim(), 16) : Convert.ToInt32(neededItem[1]));
                                dicLdfMsgItems[tmp_lm.MessageId].SignalGroup[SignalTag].ValueItems.Add(ss1);
                            }
                            else if (neededItem[0].Trim() == "physical_value")
                            {
                                // Fields 1 to 4 are minimum, maximum, factor and offset, and any
                                // unit text after them is not read; if there are several
                                // physical_value lines, the last one wins.
                                dicLdfMsgItems[tmp_lm.MessageId].SignalGroup[SignalTag].Minimum = StringConvert.StringToDecimal(neededItem[1]);
                                dicLdfMsgItems[tmp_lm.MessageId].SignalGroup[SignalTag].Maximum = StringConvert.StringToDecimal(neededItem[2]);
                                dicLdfMsgItems[tmp_lm.MessageId].SignalGroup[SignalTag].Factor = StringConvert.StringToDecimal(neededItem[3]);
                                dicLdfMsgItems[tmp_lm.MessageId].SignalGroup[SignalTag].Offset = StringConvert.StringToDecimal(neededItem[4]);
                            }
                        }
                    }
                }
                // Earlier schedules are cleared so that loading another file replaces them rather
                // than adding to them.
                this.LdfScheduleGroup.Clear();
                this.ScheduleNameList.Clear();
                // The greedy match runs from "Schedule_tables" to the last
                // "Signal_encoding_types"; if either word is missing, the match is empty and no
                // schedules load.
                Match mu = Regex.Match(readAll, @"Schedule_tables[\s\S]+Signal_encoding_types");
                // With the keyword removed, the outer '{' has no name in front of it, so only
                // named "Table { ... }" blocks without nested braces count as tables.
                MatchCollection muc = Regex.Matches(mu.Value.Replace("Schedule_tables", ""), @"\s{0,}[a-zA-Z_0-9]{1,}\s{0,}\{[^}]*?\}");
                foreach (var item1 in muc)
                {
                    LdfSchedule ls = new LdfSchedule();
                    string scheduleName = ((item1 as Match).Value.Split('{')[0].Trim()).Replace("\t", "");
                    ls.ScheduleName = scheduleName;
                    // Only the text between the table's braces is passed on.
                    ls.LoadLdfSchedule(dicLdfMsgItems, (item1 as Match).Value.Split('{')[1].Replace("\t", "").Replace("}", ""));
                    this.LdfScheduleGroup.Add(scheduleName, ls);
                    this.ScheduleNameList.Add(scheduleName);
                }
                // Both lists are rebuilt; a listed node's frame goes to Rx even if it is flagged
                // Tx, and a frame that matches neither rule goes to neither list.
                TxMessageItems.Clear();
                RxMessageItems.Clear();
                foreach (LdfMessage lm_item in dicLdfMsgItems.Values)
                {
                    if (NodeNameItems.Contains(lm_item.Transmitter))
                    {
                        RxMessageItems.Add(lm_item);  //Rx item
                    }
                    else if (lm_item.IsTxMessage)
                    {
                        TxMessageItems.Add(lm_item);  //Tx item
                    }
                }
            }
        }
    }
    /// <summary>
    /// One LIN frame together with its signals, keyed by signal name.
    /// </summary>
    public class LdfMessage
    {
        [XmlElement("MessageId")]
        public int MessageId
        {
            get { return messageId; }
            set { messageId = value; }
        }

        [XmlElement("MessageName")]
        public string MessageName
        {
            get { return messageName; }
            set { messageName = value; }
        }

        [XmlElement("MessageSize")]
        public int MessageSize
        {
            get { return messageSize; }
            set { messageSize = value; }
        }

        [XmlElement("Transmitter")]
        public string Transmitter
        {
            get { return transmitter; }
            set { transmitter = value; }
        }

        [XmlElement("IsTxMessage")]
        public bool IsTxMessage
        {
            get { return isTxMessage; }
            set { isTxMessage = value; }
        }

        [XmlElement("CycleTime")]
        public int CycleTime
        {
            get { return cycleTime; }
            set { cycleTime = value; }
        }

        [XmlElement("CycleFlag")]
        public bool CycleFlag
        {
            get { return cycleFlag; }
            set { cycleFlag = value; }
        }

        [XmlElement("PaddingValue")]
        public string PaddingValue
        {
            get { return paddingValue; }
            set { paddingValue = value; }
        }


        public SerializableDictionary<string, DbcSignal> SignalGroup
        {
            get { return signalGroup; }
            set { signalGroup = value; }
        }
        private int messageId;
        private string messageName;
        private int messageSize;
        private string transmitter;
        private bool isTxMessage;
        private int cycleTime;
        private bool cycleFlag;
        private string paddingValue;
        private SerializableDictionary<string, DbcSignal> signalGroup;
        /// <summary>
        /// Padding starts as "00" until LoadLdfMessage copies the shared value.
        /// </summary>
        public LdfMessage()
        {
            SignalGroup = new SerializableDictionary<string, DbcSignal>();
            PaddingValue = "00";
        }
        public void LoadLdfMessage(List<string> InfoString)
        {
            // This overwrites the "00" default with whatever LdfFileHandle.PaddingValue holds at
            // that moment.
            PaddingValue = LdfFileHandle.PaddingValue;
            foreach (string item in InfoString)
            {
                string[] InfoItems = item.Split(',');
                var dbcs = new DbcSignal();
                // If any signal's LoadLdfSignal returns true, the whole frame is marked as Tx; a
                // false result never clears the flag.
                if (dbcs.LoadLdfSignal(this.Transmitter, item.Replace(";", "").Trim()))
                {
                    this.IsTxMessage = true;
                }
                // The key is field 1 of the description, which is the signal name that the second
                // pass in LoadLdfFile looks up.
                this.SignalGroup.Add(InfoItems[1].Trim(), dbcs);
            }
        }
    }

    /// <summary>
    /// One schedule table, holding its frame entries in the order they were written.
    /// </summary>
    public class LdfSchedule
    {
        [XmlElement("ScheduleName")]
        public string ScheduleName
        {
            get { return scheduleName; }
            set { scheduleName = value; }
        }
        [XmlArray("ScheMsgItems")]
        public List<ScheMsg> ScheMsgItems
        {
            get { return scheMsgItems; }
            set { scheMsgItems = value; }
        }
        string scheduleName;
        List<ScheMsg> scheMsgItems;
        public LdfSchedule()
        {
            ScheMsgItems = new List<ScheMsg>();
        }
        /// <summary>
        /// ScheduleString is the text inside one table's braces, with entries separated by ';'.
        /// </summary>
        public void LoadLdfSchedule(Dictionary<int, LdfMessage> msgitems, string ScheduleString)
        {
            // "ms" is removed from the delay part only, so a frame name containing "ms" stays.
            string[] itemsFromSchedule = ScheduleString.Replace("\r", "").Replace("\n", "").Replace("\t", "").Split(';');
            foreach (string item in itemsFromSchedule)
            {
                // This skips the blank piece left after the final ';'.
                if (item.Trim() == "")
                    continue;
                // For example, "Frame1 delay 10 ms" splits into "Frame1" and " 10 ms" and gives
                // ScheMsg("Frame1", "10"); an entry without "delay" has no second part, and
                // indexing it throws IndexOutOfRangeException.
                string[] msgitem = Regex.Split(item, "delay");
                ScheMsgItems.Add(new ScheMsg(msgitem[0].Trim(), msgitem[1].Replace("ms", "").Trim()));
            }
        }
    }
}
