/*
 * Turns an LDF text file into message, signal and schedule objects that can be saved as XML.
 * LoadLdfFile strips comments and finds each frame block by regex. It builds an LdfMessage per
 * frame from that frame's signal lines, then gives those signals logical or physical values from
 * the Signal_representation and encoding blocks. Schedule tables become LdfSchedule lists of frame
 * name and delay. The static NodeNameItems must be set before loading, because it sorts messages
 * into the Rx and Tx collections; the static PaddingValue is copied into every message.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using WelreTia.Setting;
using System.Xml.Serialization;

namespace WelreTia
{
    [XmlRoot("LdfFile")]
    public class LdfFileHandle
    {
        /// <summary>
        /// Starting every collection empty lets both XML deserialization and LoadLdfFile add to
        /// them without null checks.
        /// </summary>
        public LdfFileHandle()
        {
            TxMessageItems = new ObservableCollection<LdfMessage>();
            RxMessageItems = new ObservableCollection<LdfMessage>();
            LdfScheduleGroup = new WelreTia.Setting.SerializableDictionary<string, LdfSchedule>();
            ScheduleNameList = new ObservableCollection<string>();
        }

        /// <summary>
        /// Shared by all instances; a message whose Transmitter is in this set goes to
        /// RxMessageItems, and a null set makes the final sort throw.
        /// </summary>
        public static HashSet<string> NodeNameItems;

        [XmlElement("LdfName")]
        public string LdfFileName { get; set; }

        [XmlArray("TxMessageItems")]
        public ObservableCollection<LdfMessage> TxMessageItems { get; set; }

        [XmlArray("RxMessageItems")]
        public ObservableCollection<LdfMessage> RxMessageItems { get; set; }

        public SerializableDictionary<string, LdfSchedule> LdfScheduleGroup { get; set; }

        public ObservableCollection<string> ScheduleNameList { get; set; }

        /// <summary>
        /// Copied into each message by LoadLdfMessage, replacing the "00" that the LdfMessage
        /// constructor sets.
        /// </summary>
        public static string PaddingValue;

        public void LoadLdfFile(string FilePath)
        {
            // For example "C:\x\Body.ldf" gives "Body".
            LdfFileName = System.IO.Path.GetFileNameWithoutExtension(FilePath);

            using (System.IO.StreamReader rd = new System.IO.StreamReader(FilePath))
            {
                string StrMsgName;
                string[] SpilT;
                LdfMessage Item;
                DbcSignalValueItem SignalValueItem;
                // Keyed by frame id, so two frames with the same id make the later Add throw.
                Dictionary<int, LdfMessage> MsgItems = new Dictionary<int, LdfMessage>();
                List<string> SignalValueString = new List<string>();

                rd.BaseStream.Position = 0;
                string text = rd.ReadToEnd();
                text = Regex.Replace(text, @"\/\/[^\n]*", "");
                text = Regex.Replace(text, @"\/\*[\s\S]*?\*\/", "");

                // Matches a header such as "Frame1: 0x10, Master, 2 {" (size one digit 0 to 8)
                // plus its body up to the first closing brace.
                MatchCollection MstItems = Regex.Matches(text, @".+:\s{0,}0{0,1}x{0,1}X{0,1}[0-9A-Fa-f]+,\s{0,}.+\s{0,},\s{0,}[0-8]\s{0,}\{[\s\S]*?\}" );
                Match MstSignalRep = Regex.Match(text, @"Signal_representation\s\{[\s\S]*?\}");


                // 讀取Message Items
                foreach (var MstItem in MstItems)
                {
                    SignalValueString.Clear();
                    Item = new LdfMessage();

                    // Keeps only the header part, without the body, with tabs removed.
                    string s = Regex.Match((MstItem as Match).Value, @".+:\s{0,}0{0,1}x{0,1}X{0,1}[0-9A-Fa-f]+,\s{0,}.+\s{0,},\s{0,}[0-8]\s{0,}").Value.Replace("\t", "");

                    Item.MessageName = s.Split(':')[0].Trim();

                    // The part after the colon splits into id, transmitter and size, e.g. " 0x10",
                    // " Master", " 2".
                    string m = s.Split(':')[1];
                    SpilT = m.Split(',');
                    Item.MessageSize = int.Parse(SpilT[2].Trim());
                    Item.Transmitter = SpilT[1].Trim();
                    // A "0x" or "0X" prefix is read as hex, so "0x1A" becomes 26. Anything else is
                    // parsed as decimal.
                    Item.MessageId = SpilT[0].Trim().StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? Convert.ToInt32(SpilT[0].Trim(), 16) : int.Parse(SpilT[0].Trim());

                    string StrMsg;
                    // Each body line "SignalName, offset;" with a one or two digit offset.
                    MatchCollection MstItemsValue = Regex.Matches((MstItem as Match).Value, @".+,\s{0,}\d{1,2}\s{0,};");
                    foreach (var MstItemValue in MstItemsValue)
                    {
                        StrMsg = (MstItemValue as Match).Value.Replace("\t", "").Replace(";", "");

                        string s1 = StrMsg.Split(',')[1].Trim();
                        // Searches the whole text for the signal's definition "Name: size, init,
                        // publisher...;" and puts the offset in front, so after the next line an
                        // entry reads like "0,Sig1,8,0x00,Master,Slave1".
                        StrMsgName = s1 + "," + Regex.Match(text, @".+\b" + StrMsg.Split(',')[0].Trim() + @"\s{0,}:\s{0,}\d{1,2},\s{0,}0{0,1}x{0,1}X{0,1}[0-9A-Fa-f]{1,}\s{0,},\s{0,}.+;").Value;
                        StrMsgName = StrMsgName.Replace(":", ",").Replace("\t", "");
                        SignalValueString.Add(StrMsgName);
                    }

                    // LoadLdfMessage keys each signal by the second comma field, which is the
                    // signal name.
                    Item.LoadLdfMessage(SignalValueString);
                    MsgItems.Add(Item.MessageId, Item);

                    string SignalName;
                    foreach (var MstItemValue in MstItemsValue)
                    {
                        StrMsg = (MstItemValue as Match).Value.Replace("\t", "").Replace(";", "");
                        SignalName = StrMsg.Split(',')[0].Trim();
                        // Finds an encoding entry "EncName: ... SignalName" that lists this signal
                        // as a whole word; with none, the signal is dropped from the message.
                        Match SignalRepItem = Regex.Match(MstSignalRep.Value, @"[A-Za-z0-9_]{1,}\s{0,}:\s{0,}[^;]*?\b"+ SignalName + @"\b");
                        if (SignalRepItem.Value == "")
                        {
                            MsgItems[Item.MessageId].SignalGroup.Remove(SignalName);
                            continue;
                        }
                        string SignalNameCheck = SignalRepItem.Value.Split(':')[0].Trim();
                        // The first "EncName { ... }" block in the whole text gives the signal's
                        // encoding.
                        Match MstRepItem = Regex.Match(text, SignalNameCheck + @"\s{0,}\{[\s\S]*?\}");
                        // Braces and the encoding name are removed so each ';' piece is one
                        // encoding entry.
                        string[] CoeffFacter = MstRepItem.Value.Replace("{", "").Replace("}", "").Replace(SignalNameCheck, "").Split(';');
                        // An encoding block with nothing inside also drops the signal.
                        if (CoeffFacter.Length == 0 || CoeffFacter.Length == 1 && CoeffFacter[0].Trim() == "")
                        {
                            MsgItems[Item.MessageId].SignalGroup.Remove(SignalName);
                            continue;
                        }
                        foreach (var CoeffFacterContent in CoeffFacter)
                        {
                            if (CoeffFacterContent.Trim() == "") continue;
                            string CoeffFacterContentRepText = CoeffFacterContent.Trim().Replace("\t", "").Replace("\"", "");
                            string[] CoeffFactersensitive = CoeffFacterContentRepText.Split(',');

                            // For "logical_value, 0x01, \"On\"" the quotes are already gone, the
                            // raw value 0x01 is read as hex to 1, and the third field is the text.
                            if (CoeffFactersensitive[0].Trim() == "logical_value")
                            {
                                SignalValueItem = new DbcSignalValueItem(CoeffFactersensitive[2], CoeffFactersensitive[1].Trim().StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? Convert.ToInt32(CoeffFactersensitive[1].Trim(), 16) : Convert.ToInt32(CoeffFactersensitive[1]));
                                MsgItems[Item.MessageId].SignalGroup[SignalName].ValueItems.Add(SignalValueItem);
                            }
                            else if (CoeffFactersensitive[0].Trim() == "physical_value")
                            {
                                MsgItems[Item.MessageId].SignalGroup[SignalName].Minimum = StringConvert.StringToDecimal(CoeffFactersensitive[1]);
                                MsgItems[Item.MessageId].SignalGroup[SignalName].Maximum = StringConvert.StringToDecimal(CoeffFactersensitive[2]);
                                MsgItems[Item.MessageId].SignalGroup[SignalName].Factor = StringConvert.StringToDecimal(CoeffFactersensitive[3]);
                                MsgItems[Item.MessageId].SignalGroup[SignalName].Offset = StringConvert.StringToDecimal(CoeffFactersensitive[4]);
                            }
                        }
                    }
                }

                // Cleared so a reload replaces the old tables; a schedule name appearing twice
                // still makes Add throw.
                LdfScheduleGroup.Clear();

                // Greedy match from "Schedule_tables" to the last "Signal_encoding_types"; if the
                // schedule section is not followed by that keyword, nothing matches and no
                // schedules load.
                Match MstAllSches = Regex.Match(text,@"Schedule_tables[\s\S]+Signal_encoding_types");
                // Each "Name { ... }" table, whose body must hold no nested braces.
                MatchCollection MstScheduleItems = Regex.Matches(MstAllSches.Value.Replace("Schedule_tables",""), @"\s{0,}[a-zA-Z_0-9]{1,}\s{0,}\{[^}]*?\}");
                foreach (var ScheduleItem in MstScheduleItems)
                {
                    LdfSchedule ScheduleItemClass = new LdfSchedule();

                    string s = (ScheduleItem as Match).Value.Split('{')[0].Trim().Replace("\t", "");

                    ScheduleItemClass.ScheduleName = s;

                    // Passes the body text without braces or tabs; line breaks are removed inside
                    // LoadLdfSchedule.
                    ScheduleItemClass.LoadLdfSchedule(MsgItems, (ScheduleItem as Match).Value.Split('{')[1].Replace("\t", "").Replace("}", ""));

                    LdfScheduleGroup.Add(s, ScheduleItemClass);
                }
                TxMessageItems.Clear();
                RxMessageItems.Clear();
                // Rx wins when the transmitter is a listed node; otherwise a message goes to Tx
                // only when IsTxMessage is true, and a message with no signal lines is in neither
                // list.
                foreach(var item in MsgItems.Values)
                {
                    if (NodeNameItems.Contains(item.Transmitter))
                    {
                        RxMessageItems.Add(item);
                    }
                    else if (item.IsTxMessage)
                    {
                        TxMessageItems.Add(item);
                    }
                }
            }
        }
    }

    public class LdfMessage
    {
        [XmlElement("MessageId")]
        public int MessageId { set; get; }

        [XmlElement("MessageName")]
        public string MessageName { set; get; }

        [XmlElement("MessageSize")]
        public int MessageSize { set; get; }

        [XmlElement("Transmitter")]
        public string Transmitter { set; get; }

        [XmlElement("IsTxMessage")]
        public bool IsTxMessage { set; get; }

        [XmlElement("CycleTime")]
        public int CycleTime { set; get; }

        [XmlElement("CycleFlag")]
        public bool CycleFlag { set; get; }

        [XmlElement("PaddingValue")]
        public string PaddingValue { set; get; }

        public LdfMessage()
        {
            SignalGroup = new SerializableDictionary<string, DbcSignal>();
            PaddingValue = "00";
        }

        /// <summary>
        /// Each entry reads "offset,name,..." and the trimmed name is the key, so a repeated signal
        /// name throws. IsTxMessage ends up true whenever at least one entry exists, whatever
        /// LoadLdfSignal returns.
        /// </summary>
        public void LoadLdfMessage(List<string> InfoString)
        {
            PaddingValue = LdfFileHandle.PaddingValue;
            foreach (var mes in InfoString)
            {
                string[] SpilT = mes.Split(',');
                DbcSignal NewSignal = new DbcSignal();
                IsTxMessage = true;
                if(NewSignal.LoadLdfSignal(Transmitter, mes.Replace(";", "").Trim()))
                {
                    IsTxMessage = true;
                }

                SignalGroup.Add(SpilT[1].Trim(),NewSignal);
            }
        }

        public SerializableDictionary<string, DbcSignal> SignalGroup { get; set; }
    }

    public class ScheMsg
    {
        public ScheMsg()
        {
            Message = "";
            DelayMs = 0;
        }

        public ScheMsg(string name, string de)
        {
            Message = name;
            // The delay text, already stripped of "ms", is turned into a decimal.
            DelayMs = StringConvert.StringToDecimal(de);
        }

        [XmlElement("Message")]
        public string Message { get; set; }

        [XmlElement("DelayMs")]
        public decimal DelayMs { get; set; }
    }

    public class LdfSchedule
    {
        public LdfSchedule()
        {
            ScheMsgItems = new List<ScheMsg>();
        }

        public void LoadLdfSchedule(Dictionary<int, LdfMessage> msgitems, string ScheduleString)
        {
            // An entry such as "Frame1 delay 10 ms" is split on "delay", giving the frame name
            // "Frame1" and, once "ms" is removed from the delay part, a delay of 10.
            string[] Content = ScheduleString.Replace("\r","").Replace("\n", "").Replace("\t","").Split(';');
            foreach (var s in Content)
            {

                if (s.Trim() == "") continue;
                // An entry without the word "delay" has no second part, so Into[1] throws.
                string[] Into = Regex.Split(s, @"delay");

                ScheMsgItems.Add(new ScheMsg(Into[0].Trim(), Into[1].Replace("ms", "").Trim()));
            }
        }
        

        [XmlElement("ScheduleName")]
        public string ScheduleName { get; set; }

        [XmlArray("ScheMsgItems")]
        public List<ScheMsg> ScheMsgItems { get; set; }
    }


    /// <summary>
    /// Holds the current LIN and CAN network ids, their baud rates and a device, with no logic of
    /// its own.
    /// </summary>
    public class DefinitionCurChann
    {
        public EnumDefine.eNetWorkID CurLinNetWorkID { get; set; }

        public EnumDefine.eNetWorkID CurCanNetWorkID { get; set; }

        public EnumDefine.eLinBaudRateTypes CurLinBaudRate { get; set; }

        public EnumDefine.eCanBaudRateTypes CurCanBaudRate { get; set; }
        public CurdDevice _cd { get; set; }


    }
}
