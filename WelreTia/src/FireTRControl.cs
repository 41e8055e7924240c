/*
 * Sends CAN, CAN FD and LIN messages through one configured bus device, matches diagnostic
 * replies, and parses typed message text into FireMessage objects. Init must run first: it fills
 * netstr, _cd and netw_cd, and every transmit method uses them. The reply-matching TxDiagMessage
 * clears buffered frames on all open devices, sends, waits, copies the device's received frames
 * into GetedMessageList and moves the matching ones into ResdMessageList. OperationMes checks text
 * such as "0x7E0 02 10 01" with IsDataBit and fills a FireMessage through CaesMessageAnalysis.
 * ToMulMes and MulMesToStr convert between one long payload and per-frame strings, and settings
 * shared between devices come from the FireConfigMode.instance singleton.
 */
using ExceptionRecords;
using FendarenCommon;
using WelreTia.StructDefine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace WelreTia
{

    /// <summary>
    /// Holds the selected network and device as mutable state, so the shared static Instance below
    /// sees one device set up by Init for all callers.
    /// </summary>
    public class FireTRControl
    {
        /// <summary>
        /// Raw network number that CurDeviceDefaultGet fills by ref; Init casts it to netw_cd.
        /// </summary>
        public byte net_cd = 0;

        public string netstr { get; set; }

        public CurdDevice _cd { get; set; }

        public EnumDefine.eNetWorkID netw_cd { get; set; }

        /// <summary>
        /// Fill byte for multi-frame sends and for the padding ToMulMes adds when it builds
        /// expected reply frames.
        /// </summary>
        public byte fillbyte { get; set; } = 0 ;
        /// <summary>
        /// Two-digit uppercase hex form of fillbyte: 0 gives "00" and 10 gives "0A".
        /// </summary>
        private string sfillbyte
        {
            get
            {
                return fillbyte.ToString("X").PadLeft(2, '0'); 

            }
        }
        public List<MessageDetail> ResdMessageList
        {
            get
            {
                return _ResdMessageList;
            }

        }
        /// <summary>
        /// One "id data" string per matched reply, using Npid for LIN networks and ArbId for the
        /// others, as the matcher does.
        /// </summary>
        public List<string> GetRedMesg_MegCont
        {
            get
            {
                List<string> list = new List<string>();
                string nid;
                foreach (var item in _ResdMessageList)
                {
                    nid = item.Network.ToString().Contains("LIN") == true ? item.Npid : item.ArbId;
                    list.Add(string.Format("{0} {1}", nid, item.DataBytes));
                }
                return list;
            }

        }
        /// <summary>
        /// Snapshot of every frame the device held after the last reply-matching TxDiagMessage,
        /// matched or not.
        /// </summary>
        public List<MessageDetail> GetedMessageList =new List<MessageDetail>();

        private List<MessageDetail> _ResdMessageList = new List<MessageDetail>();
        public FireTRControl() { }


        /// <summary>
        /// 返回0表示未异常打开设备。
        /// 错误返回-1，表示设备为打开。
        /// </summary>
        /// <returns></returns>
        public int Init()
        {
            try
            {
                // Resets fill byte and network number before the lookup, so a failed Init does not
                // leave values from an earlier run.
                fillbyte = 0;
                net_cd = 0;
                // Uses the first configured network whose name contains "CAN1", or "CAN1" itself
                // when none does.
                netstr = SetUpScheduleTableNetDefault("CAN1");
                // Throws when no device is found; the catch turns that into -1, and _cd keeps its
                // earlier value.
                _cd = CurDeviceDefaultGet("CAN1", ref net_cd);

                 netw_cd = (EnumDefine.eNetWorkID)net_cd;

                return 0;
            }
            catch
            {


                return -1;
            }
        }
        /// <summary>
        /// 传输周期性报文
        /// </summary>
        /// <param name="Msg"></param>
        /// <returns></returns>
        public int TxCycMessage(FireMessage Msg)
        {

            try
            {
                // Sends MeData with the parsed Dlc as a repeating CAN FD message on netstr; the
                // rate comes from Msg.Cycle.
                NeoDeviceManager.instance.StartPeriodCANFDMessageString(Msg.IntArbId, Msg.MeData.TrimEnd(), (byte)Msg.Dlc, Msg.Cycle, netstr);

                return 0;
            }
            catch
            {


                return -1;
            }
        }
        /// <summary>
        /// 传输默认报文
        /// </summary>
        /// <param name="Msg"></param>
        /// <returns></returns>
        public int TxDefMessage(FireMessage Msg)
        {
            try
            {
                return 0;
            }
            catch
            {

                return -1;
            }
        }
        /// <summary>
        /// 传输诊断报文并匹配回复
        /// </summary>
        /// <param name="Msg"></param>
        /// <param name="Rx_ID"></param>
        /// <param name="Rx_Data"></param>
        /// <returns></returns>
        public int TxDiagMessage(FireMessage Msg, string Rx_ID, object Rx_Data = null)
        {
            try
            {
                // Called with no device, so every open device drops its buffered frames; with the
                // list cleared below, only replies to this request can match.
                ClearFlashMessage();
                ResdMessageList.Clear();
                // Flow-control settings must be set before sending, because a multi-frame request
                // may need the device to answer flow-control frames.
                _cd.CurDevice.TxFlowControlAutoSend = Msg.IsFlowControl;
                _cd.CurTxFlowControlId = Msg.IntArbId;
                // Rx_ID is parsed as hex, so "7E8" and "0x7E8" both give 0x7E8; the string
                // comparison further down still uses Rx_ID as given.
                _cd.CurDevice.SetSingleRxInfo(Convert.ToInt32(Rx_ID, 16), ".+", "");

                // Multi-frame requests pad with this object's fillbyte, while single frames use
                // the fill byte from the tool settings.
                if (Msg.IsMultiframe)
                {
                    _cd.CurDevice.TxMultiFrameString(Msg.IntArbId, Msg.DataBytes.TrimEnd(), Msg.IsFillMultiframe, fillbyte, 0, netstr);
                }
                else
                {
                    _cd.CurDevice.TxMsgString(Msg.IntArbId, Msg.DataBytes.TrimEnd(), FireConfigMode.instance._toolSetting.FillByte, false, true, true, netstr);
                }
                // Blocks for a reply using the value 6000, then waits 20 ms more so that late
                // frames reach StartMsgItems before the snapshot.
                _cd.CurDevice.WaitForFrameRx(6000);
                Thread.Sleep(20);
                // Copies the device list under its lock, so matching works on a fixed list while
                // the device goes on receiving.
                lock (_cd.StartMsgItems) { GetedMessageList = _cd.StartMsgItems.ToList(); }
                {
                    int IsRxDataType = 0;
                    string RxMsg = "";
                    List<string> Rx_Data_m = new List<string>();

                    // Type 0 (no pattern, or a type other than string or list) accepts the first
                    // frame from Rx_ID; type 1 is one regex; type 2 is an ordered regex per frame.
                    if (Rx_Data == null)
                    {
                        IsRxDataType = 0;
                    }

                    if (Rx_Data is string)
                    {
                        RxMsg = Rx_Data as string;
                        // A string longer than 8 tokens is a multi-frame reply, so ToMulMes splits
                        // it into per-frame patterns; for example "0A 62 F1 90 41 42 43 44 45 46
                        // 47" gives "10 0A 62 F1 90 41 42 43" and "21 44 45 46 47 00 00 00".
                        if (RxMsg.Split(' ').Count() > 8)
                        {
                            Rx_Data_m = ToMulMes(RxMsg, sfillbyte);
                            IsRxDataType = 2;
                        }
                        else
                        {
                            IsRxDataType = 1;
                        }

                    }
                    else if (Rx_Data is List<string>)
                    {
                        IsRxDataType = 2;
                        (Rx_Data as List<string>).ForEach(x => { Rx_Data_m.Add(x); });
                    }



                    // Stays -1 unless some frame completes the match, so a timeout or the wrong ID
                    // returns -1.
                    int IsExistResult = -1;
                    bool IsMatch = false;
                    foreach (var item in GetedMessageList)
                    {
                        string rid;
                        rid = item.Network.ToString().Contains("LIN") == true ? item.Npid : item.ArbId;
                        // Pads short IDs to two digits, so a LIN Npid "5" is compared as "05";
                        // longer IDs are unchanged.
                        rid = rid.PadLeft(2, '0');
                        if (rid == Rx_ID)
                        {
                            //如果已经匹配到第一帧首位数据
                            if (IsMatch)
                            {
                                ResdMessageList.Add(item.DeepCopy());
                                continue;
                            }


                            switch (IsRxDataType)
                            {
                                case 0:
                                    ResdMessageList.Add(item.DeepCopy());
                                    IsMatch = true;
                                    break;
                                case 1:
                                    // The pattern is not anchored, so "62 F1" matches anywhere in
                                    // the data bytes.
                                    if (RxMsg != "" && Regex.IsMatch(item.DataBytes, RxMsg))
                                    {
                                        ResdMessageList.Add(item.DeepCopy());
                                        IsMatch = true;
                                    }
                                    break;
                                case 2:
                                    // The reply is matched when its last pattern is; a list given
                                    // empty counts as matched at the first frame from Rx_ID.
                                    if (Rx_Data_m.FirstOrDefault() == null)
                                    {
                                        IsMatch = true;
                                    }
                                    else
                                    {
                                        // Only the first pattern still pending is tried; frames
                                        // that miss it are skipped, so the frames must arrive in
                                        // the same order as the patterns.
                                        string reipc = Rx_Data_m.FirstOrDefault();
                                        if (reipc != null && Regex.IsMatch(item.DataBytes, reipc))
                                        {
                                            ResdMessageList.Add(item.DeepCopy());
                                            Rx_Data_m.Remove(reipc);
                                            IsMatch = Rx_Data_m.Count == 0;
                                        }
                                    }
                                    break;
                            }

                            if (IsMatch)
                            {
                                IsExistResult = 0;
                            }
                        }
                    }
                    return IsExistResult;
                }
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Sends without clearing buffers or waiting for a reply; the caller reads any reply
        /// separately.
        /// </summary>
        public int TxDiagMessage(FireMessage Msg)
        {
            try
            {
                _cd.CurDevice.TxFlowControlAutoSend = Msg.IsFlowControl;
                _cd.CurTxFlowControlId = Msg.IntArbId;

                if (Msg.IsMultiframe)
                {
                  
                    _cd.CurDevice.TxMultiFrameString(Msg.IntArbId, Msg.DataBytes.Trim(), Msg.IsFillMultiframe, fillbyte, 0, netstr);

                }
                else
                {
                    // Resets the padding flag on each send, so it follows the current IsFillMsg
                    // setting rather than an earlier call.
                    _cd.CurDevice.isFillto8bytes = false;
                    if (FireConfigMode.instance._toolSetting.IsFillMsg)
                    {
                        _cd.CurDevice.isFillto8bytes = true;
                    }
                    _cd.CurDevice.TxMsgString(Msg.IntArbId, Msg.DataBytes.TrimEnd(), FireConfigMode.instance._toolSetting.FillByte, false, true, true, netstr);
                }

                return 0;
            }
            catch
            {
                return -1;
            }

        }

        public int TxLinMessage(FireMessage Msg)
        {
            try
            {
                // Sends the data to the LIN node Msg.NAD, with Msg.Stmin as the gap between frames
                // and padding from fillbyte.
                _cd.CurDevice.TxMultiLinFrameString(Msg.NAD, Msg.DataBytes.Trim(), Msg.IntArbId, Msg.IsFillMultiframe, fillbyte, Msg.Stmin, netstr);
                return 0;
            }
            catch
            {
                return -1;
            }
        }

        public int TxMessage(FireMessage Msg)
        {
            try
            {
                // Plain single-frame send padded with the fixed "00", whatever fillbyte or the
                // tool settings hold.
                _cd.CurDevice.TxMsgString(Msg.IntArbId, Msg.DataBytes.TrimEnd(), "00", false, true, true, netstr);

                return 0;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// 解锁指定ECU的指定安全等级
        /// </summary>
        /// <param name="PhyID">寻址ID</param>
        /// <param name="RxID">接收ID</param>
        /// <param name="UnlockLevel">unlockinfo</param>
        /// <returns>0成功，-1失败</returns>
        public int Unlock(byte UnlockLevel, string PhyID, string RxID)
        {
            try
            {
                // The unlock handler reads its IDs and level from the shared configuration, so
                // these must be set before _HandleUnlock runs.
                FireConfigMode.instance.PhyId = Convert.ToInt32(PhyID, 16);
                FireConfigMode.instance.RxId = Convert.ToInt32(RxID, 16);
                FireConfigMode.instance.UnlockIsPadding = true;
                FireConfigMode.instance.UnlockLevel = UnlockLevel;
                bool? a=FireConfigMode.instance._HandleUnlock(_cd);

                // Only a handler result of true gives 0; false or null gives -1.
                return a.GetValueOrDefault()&& a != null?0:-1;
            }
            catch
            {
                return -1;
            }

        }

        /// <summary>
        /// Shared instance; callers that use it share _cd, netstr and the message lists.
        /// </summary>
        public static FireTRControl Instance = new FireTRControl();


        /// <summary>
        /// 获取设置表中的网络
        /// </summary>
        /// <param name="ot">can lin iic</param>
        /// <returns></returns>
        public static string SetUpScheduleTableNetDefault(string ot)
        {
            // Substring match on the keys in their enumeration order; on no match FirstOrDefault
            // yields an entry with a null Key, which falls back to "CAN1".
            var stp = FireConfigMode.instance.DeFCuDevi.FirstOrDefault(x => { return x.Key.Contains(ot); });
            if (stp.Key != null) return stp.Key;
            else return "CAN1";
        }




        public void InitMSGLog()
        {
            // Lowercase am/pm designators are passed to the CSV log setup.
            DateTimeFormatInfo dateTimeFormatInfo = new DateTimeFormatInfo();
            dateTimeFormatInfo.AMDesignator = "am";
            dateTimeFormatInfo.PMDesignator = "pm";
            FireConfigMode.instance.CreatInitCsvFile(dateTimeFormatInfo);
        }
        public void SaveMSGLog()
        {
            try
            {
                // An exception on one device stops the loop, so later devices are not saved for
                // that call.
                foreach (var item in FireConfigMode.instance.CuDevi)
                {

                    item.CurDevice.SaveMsgLog();

                }

            }
            catch (Exception ex)
            {
                ExceptionRecord.RecordException(ex);
            }
        }

        public string MSGCont(string ardid, string bytcont, string Ispa = "")
        {
            string z = "";
            // Pads to 8 bytes only when a fill value is given: ("0x7E0", "02 10 01", "AA") gives
            // "0x7E0 02 10 01 AA AA AA AA AA".
            if (Ispa != "")
            {
                if (bytcont.Split(' ').Count() < 8)
                {
                    z = string.Join(" ", Enumerable.Repeat(Ispa, 8 - bytcont.Split(' ').Count()).ToArray());
                }
            }
            // Trim removes the trailing space left when z is empty.
            return string.Join(" ", ardid, bytcont, z).Trim();
        }

        public FireMessage OperationMes(string Data, bool IsDiag, out string er)
        {
            er = "";
            // These fixed settings are copied onto the message only when parsing succeeds.
            bool IsMultiframe = true;
            bool IsFlowControl = true;
            bool IsAutoArc = true;
            bool IsAutoCrc = true;
            string IsNowFlowControl = "";
            string SpecialDelayTime = "";

            FireMessage message = new FireMessage();
            //0x198 2 01 36 3 
            if (!Data.StartsWith("0x"))
            {
                // The prefix is required by the first token of the IsDataBit pattern, so "7E0 02
                // 10 01" becomes "0x7E0 02 10 01".
                Data = "0x" + Data;
            }

            if (IsDataBit(Data, IsDiag))
            {
                try
                {
                    // Parsing fills the passed message in place, so it may be partly filled when
                    // false comes back.
                    var m = CaesMessageAnalysis(Data, IsDiag, ref message);
                    if (m)
                    {
                        message.IsFlowControl = IsFlowControl;
                        message.IsFillMultiframe = IsMultiframe;
                        message.IsNowFlowControl = IsNowFlowControl;
                        message.IsAutoArc = IsAutoArc;
                        message.IsAutoCrc = IsAutoCrc;
                        message.SpecialDelayTime = SpecialDelayTime;
                    }
                    else
                    {
                        er = "对象框内输入格式不正确,未能正确解析(已判断为非自定义报文)";
                    }
                }
                catch (Exception ex)
                {
                    ExceptionRecord.RecordException(ex);
                    Console.WriteLine(this.ToString() + ":1188");

                    er = "对象框内输入格式不正确,未能正确解析(已判断为非自定义报文)";
                }
            }
            else
            {

                er = "对象框内输入格式不正确,未能正确解析(已判断为非自定义报文)";
            }
            // The message is returned even on failure; callers must check er for a non-empty text
            // first.
            return message;
        }

        /// <summary>
        /// 获取设备
        /// </summary>
        private CurdDevice CurDeviceDefaultGet(string ot, ref byte net)
        {
            try
            {
                string strttj = SetUpScheduleTableNetDefault(ot);
                CurdDevice device = new CurdDevice();
                net = 0;
                // Chooses the lookup from the network name; only the LIN and CAN lookups set net,
                // so IIC keeps 0, and a name with none of the three returns a new empty
                // CurdDevice.
                if (strttj.Contains("LIN"))
                {
                    device = FireConfigMode.instance.NetstrLin(strttj, ref net);
                }
                else if (strttj.Contains("CAN"))
                {
                    device = FireConfigMode.instance.NetstrCan(strttj, ref net);
                }
                else if (strttj.Contains("IIC"))
                {
                    device = FireConfigMode.instance.NetstrIIC(strttj); ;
                }

                if (device == null)
                {
                    throw new Exception("无该设备索引");
                }
                return device;
            }
            catch (Exception ext)
            {
                // Exceptions go on to the caller; Init catches them and returns -1.
                throw ext;
            }

        }

        private void ClearFlashMessage(CurdDevice cd = null)
        {
            // With a device, clears only that device if it is open; the shared clear handler runs
            // once for each device cleared.
            if (cd != null)
            {
                if (cd.CurDevOpenFlag)
                {
                    cd.CurDevice.Rcv_CicleMsgDic.Clear();
                    FireConfigMode.instance._HandleClearMessage();
                    cd.CurDevice.MultiFrameData.Clear();
                }
            }
            else
            {
                // With no device, recurses once for each open device in CuDevi.
                foreach (var item in FireConfigMode.instance.CuDevi)
                {
                    if (item.CurDevOpenFlag)
                    {
                        ClearFlashMessage(item);
                    }
                }
            }
        }



        #region 数据判断
        private bool IsDataBit(string value, bool IsDiag)
        {
            // A lone ID with no data bytes is rejected.
            if (value.Split(' ').Count() == 1)
            {
                return false;
            }
            int dlen = (value.Split(' ').Count() - 1);

            // Requires "0x" plus at least two hex digits, then exactly dlen tokens of two hex
            // digits or x/X, each followed by a space or the end: "0x7E0 02 10 01" passes, "0x7E0
            // 2 10" fails.
            if (Regex.IsMatch(value, "^0(x|X)[0-9a-fA-F]{2,}\\s(([0-9a-fA-F]|x|X){2}(?($)$|\\s)){" + dlen + "}"))
            {
                // With exactly 8 data tokens, a first data token containing "xx" is rejected for
                // diagnostics but allowed otherwise.
                if (dlen == 8)
                {
                    if (Regex.IsMatch(value.Split(' ')[1], "(?i)[x]{2}"))
                    {
                        if (IsDiag)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            return false;
        }
        private bool CaesMessageAnalysis(string Data, bool IsDiag, ref FireMessage message)
        {
            try
            {
     //上层CAID 后面跟着 数据内容 以空格隔开 
                Data = Data.Trim();
                string[] datalssm = Data.Split(' ');
                // Stored raw here and overwritten in uppercase form at the end.
                message.ArbId = datalssm[0];//数据id
                int dlc = 0;
                if (datalssm.Count() > 1)
                {
                    // A hex second token gives the length; a token such as "xx" is not hex, so the
                    // length falls back to the count of data tokens.
                    if (IsHexadecimal(Data.Split(' ')[1]))
                    {
                        dlc = Convert.ToInt32(Data.Split(' ')[1], 16);

                    }
                    else
                    {
                        //为判断常规长度
                        dlc = Data.Split(' ').Count() - 1;
                    }
                }

                // For diagnostics, a length of 8 or more needs at least 8 data tokens and makes
                // the message multi-frame. For example "0x7E0 0A 2E F1 90 41 42 43 44 45 46 47"
                // has length 10. A flow-control frame (30 or 32) stays a single frame.
                if (dlc >= 8 && IsDiag != false)
                {
                    // The pattern is not anchored, so any second token containing "30" or "32"
                    // skips the multi-frame check.
                    if (Regex.IsMatch(Data.Split(' ')[1], "30|32"))

                    {
                    }
                    else
                    {

                        if (Data.Split(' ').Count() >= 9)
                        {
                            message.IsMultiframe = true;
                        }
                        else
                        {
                            return false;
                        }
                    }

                }
                else
                {
                    // Non-diagnostic messages, and diagnostics shorter than 8, allow at most 8
                    // data bytes.
                    if (Data.Split(' ').Count() > 9)
                        return false;
                }
                //报文ID
                message.ArbId = IsMessageUpper(datalssm[0]);
                //DLC
                message.Dlc = (byte)(datalssm.Count() - 1);
                //最终传输给指定接口的数据
                message.MeData = IsMessageUpper(string.Join(" ", datalssm.Skip(1)).ToUpper().Replace("X", "0"));

                // On success ArbId is uppercased with its "0x" kept, Dlc is the count of data
                // tokens rather than the parsed length, and every x in the data becomes 0, so "xx"
                // is sent as "00".
                return true;
            }
            catch (Exception ext)
            {
                ExceptionRecord.RecordException(ext);
                Console.WriteLine(this.ToString() + ":1112");
                return false;
            }

        }


        private bool IsHexadecimal(string value, string head = "")
        {

            // Empty text or text with a space is never treated as one hex value.
            if (value == "" || value.Contains(" ")) return false;

            // Called here only with the default empty head, so this is true when every character
            // is 0-9, a-f or A-F: "0A" passes and "xx" fails.
            return !Regex.IsMatch(value, "(" + head + "[^A-Fa-f0-9]|s+?)+");

        }
        private bool IsHexadecimal(string[] value, string head = "")
        {
            // Same character test for each element; unlike the single-value form, an empty element
            // passes.
            var osd = value.Where(s => { return !Regex.IsMatch(s, "(" + head + "[^A-Fa-f0-9]|s+?)+"); });
            if (osd.Count() == value.Count()) return true;
            else return false;



        }


        /// <summary>
        /// Uppercases the text but gives a leading "0X" back as "0x", so "0x7e0" becomes "0x7E0";
        /// null or empty gives "".
        /// </summary>
        private string IsMessageUpper(string value)
        {
            string newvalue = "";
            if (!string.IsNullOrEmpty(value))
            {
                value = value.ToUpper().Replace("0X", "0x");
                // A separate "0x" token followed by a space, or one at the end, is kept as "0X".
                newvalue = value.Replace("0x ", "0X ");
                string[] tem = newvalue.Split(' ');
                //表示存在数据位x x
                if (tem.Length > 1 && tem[tem.Length - 1] == "0x")
                {
                    tem[tem.Length - 1] = tem[tem.Length - 1].Replace("0x", "0X");
                    newvalue = string.Join(" ", tem);
                }
            }
            return newvalue;


        }

        /// <summary>
        /// Splits a multi-frame payload into frame strings marked "10" for the first frame and then
        /// "21" to "2F"; the fa list has 16 prefixes, so a payload needing more frames throws.
        /// </summary>
        public List<string> ToMulMes(string value, string pa = "")
        {
            List<string> udf = new List<string>();
            List<string> fa = new List<string>() { "10 ", "21 ", "22 ", "23 ", "24 ", "25 ", "26 ", "27 ", "28 ", "29 ", "2A ", "2B ", "2C ", "2D ", "2E ", "2F " };

            // An empty fill byte defaults to "00".
            if (pa == "")
            {
                pa = "00";
            }

            // Each match is seven two-character tokens; the number of frames expected is the first
            // byte, read as hex, divided by 7 and rounded up, so "0A" (10) gives 2 and "14" (20)
            // gives 3.
            Regex reg = new Regex("((..[ ]?){7})");
            //判有几帧多包数据
            double dlfls = Math.Ceiling(Convert.ToInt32(Regex.Match(value, "^..").Value, 16) / 7.0d);

            var tt = reg.Matches(value);

            string tjtt = reg.Replace(value, "").Trim();
            // The leftover bytes are padded to 7, for example "44 45 46 47" becomes "44 45 46 47
            // 00 00 00" when the fill is "00". Whole groups of 7 leave none, and no padded frame.
            bool hasLeftover = tjtt != "";
            // The padded text is only used when hasLeftover is true, so the extra padding built
            // for an empty leftover is never added.
            tjtt = tjtt + " " + string.Join(" ", Enumerable.Repeat(pa, 7 - tjtt.Split(' ').Count()).ToArray());
            int jy = 0;
            foreach (var item in tt)
            {
                // Full groups of seven take prefixes in order; Trim drops the space the regex kept
                // after the last byte.
                udf.Add((fa[jy] + item.ToString()).Trim());
                jy++;
            }
            if (hasLeftover)
            {
                udf.Add((fa[jy] + tjtt).Trim());
                jy++;
            }

            // When the length byte needs more frames than the data filled, frames made only of
            // fill bytes are added.
            while (dlfls > udf.Count())
            {
                udf.Add(fa[jy] + string.Join(" ", Enumerable.Repeat(pa, 7).ToArray()));
                jy++;
            }

            return udf;
        }

        /// <summary>
        /// Reverses the framing: from ["0x7E8 10 0A 62 F1", "0x7E8 21 44 45"] it gives "0A 62 F1 44
        /// 45".
        /// </summary>
        public string MulMesToStr(List<string> value)
        {
            List<string> str_dd = new List<string>();
            List<string> fa = new List<string>() { "10 ", "21 ", "22 ", "23 ", "24 ", "25 ", "26 ", "27 ", "28 ", "29 ", "2A ", "2B ", "2C ", "2D ", "2E ", "2F " };
            List<string> ls = new List<string>();
            // Drops the text up to the first space, which is the ID token with or without "0x".
            value.ForEach(x => { ls.Add(Regex.Replace(x, "^(0x)?.*?[ ]", "")); });

            // Each prefix ends with a space, so only a leading frame marker token is removed, not
            // a data byte that happens to begin with the same digits.
            Regex reg = new Regex(string.Format("^({0})", string.Join("|", fa)));

            foreach (var item in ls)
            {
                str_dd.Add(reg.Replace(item, ""));
            }
            return string.Join(" ", str_dd);
        }


        #endregion

    }
}
