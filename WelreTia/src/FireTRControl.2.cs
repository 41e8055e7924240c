/*
 * Parses typed message text into FireMessage objects, sends them through the current device as
 * plain, periodic, LIN or diagnostic frames, and collects diagnostic responses. Init must run
 * first: it resolves the channel name (netstr), the device (_cd) and the network id that every
 * send method passes down. OperationMes runs IsDataBit and then CaesMessageAnalysis to build a
 * message. The ID-filtered TxDiagMessage clears the receive buffers, sends, waits, snapshots the
 * received frames into GetedMessageList and filters them into ResdMessageList by receive ID and
 * expected data. ToMulMes and MulMesToStr split a payload into frames with PCI prefixes and join
 * such frames back into one payload.
 */
using ConfigMode;
using ExceptionRecords;
using WelreTia.Common;
using WelreTia.EnumDefine;
using WelreTia.StructDefine;
using Microsoft.Scripting.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;

namespace WelreTia
{
    /// <summary>
    /// 自定义通信类，与查看器数据通信
    /// </summary>
    public class FireTRControl
    {
        /// <summary>
        /// Shared instance held in a static field; the constructor is public, so other instances
        /// can also be created.
        /// </summary>
        public static FireTRControl Instance = new FireTRControl();

        #region ATTRIBUTES
        /// <summary>
        /// 网络通道
        /// </summary>
        private string _netstr;

        /// <summary>
        /// Channel name passed as the last argument of every send call; Init sets it to a key of
        /// DeFCuDevi, or "CAN1" when no key matches.
        /// </summary>
        public string netstr
        {
            get
            {
                return _netstr;
            }

            set
            {
                _netstr = value;
            }
        }

        /// <summary>
        /// 当前设备
        /// </summary>
        private CurdDevice _curdDevice;
        /// <summary>
        /// Device wrapper used by the diagnostic, LIN and unlock methods; it stays null until Init
        /// succeeds.
        /// </summary>
        public CurdDevice _cd
        {
            get
            {
                return _curdDevice;
            }

            set
            {
                _curdDevice = value;
            }
        }

        /// <summary>
        /// 当前网络
        /// </summary>
        private EnumDefine.eNetWorkID _netw_cd;

        public EnumDefine.eNetWorkID netw_cd
        {
            get
            {
                return _netw_cd;
            }

            set
            {
                _netw_cd = value;
            }
        }
        /// <summary>
        /// 当前填充值
        /// </summary>
        private Byte _fillbyte;

        /// <summary>
        /// Fill byte used by multi-frame sends and, through sfillbyte, to pad expected multi-frame
        /// responses; Init resets it to 0x00.
        /// </summary>
        public Byte fillbyte
        {
            get
            {
                return _fillbyte;
            }

            set
            {
                _fillbyte = value;
            }
        }
        private string sfillbyte
        {
            // Two-digit uppercase hex form of the fill byte, for example 0x0A gives "A", which is
            // padded to "0A".
            get { return fillbyte.ToString("X").PadLeft(2, '0'); }
        }

        /// <summary>
        /// 获取的数据的所有报文ID列表
        /// </summary>
        public List<MessageDetail> ResdMessageList { get { return _ResdMessageList; } }
        /// <summary>
        /// Builds one "id data" string per filtered response. LIN frames use Npid and other
        /// networks use ArbId, so a CAN frame reads like "7E8 02 50 01".
        /// </summary>
        public List<string> GetRedMesg_MegCont
        {
            get {
                List<string> list = new List<string>();
                string temp;
                foreach (var item in _ResdMessageList)
                {
                    // The network is chosen by the substring "LIN" in the enum name, not by a
                    // fixed value.
                    temp = item.Network.ToString().Contains("LIN") ? item.Npid : item.ArbId;
                    list.Add(string.Format("{0} {1}",temp, item.DataBytes));
                }
                return list;
            }
        
        }

        /// <summary>
        /// Filled by reference in CurDeviceDefaultGet, then cast to eNetWorkID in Init.
        /// </summary>
        public byte net_cd = 0;//Indicates the network channel
        /// <summary>
        /// Snapshot of _cd.StartMsgItems that the ID-filtered TxDiagMessage replaces on each call.
        /// </summary>
        public List<MessageDetail> GetedMessageList = new List<MessageDetail>();
        /// <summary>
        /// Responses kept by the last ID-filtered TxDiagMessage; that method clears the list before
        /// it sends.
        /// </summary>
        private List<MessageDetail> _ResdMessageList = new List<MessageDetail>();
        #endregion

        #region CONSTRUCTOR
        #endregion

        #region METHODS

        public FireTRControl() 
        {
 
        }

        /// <summary>
        /// 自定义通信初始化
        /// </summary>
        /// <returns></returns>
        public int Init()
        {
            // Both names come from the same "CAN1" lookup, so netstr and _cd refer to one channel.
            // Any exception, such as the throw in CurDeviceDefaultGet when no device is found,
            // turns into -1 and leaves the fields partly set.
            try
            {
                _fillbyte = 0x00;
                net_cd = 0;
                netstr = SetUpScheduleTableNetDefault("CAN1");
                _cd = CurDeviceDefaultGet("CAN1",ref net_cd);
                _netw_cd = (EnumDefine.eNetWorkID)net_cd;
                return 0;
            }
            catch (Exception)
            {

                return -1;
            }
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="Msg"></param>
        /// <returns></returns>
        public int TxCycMessage(FireMessage Msg)
        {
            try
            {
                // Starts a periodic CAN FD send every Msg.Cycle on netstr through NeoDeviceManager
                // rather than _cd. Trailing whitespace is trimmed from the data and the Dlc is
                // cast to a byte.
                NeoDeviceManager.instance.StartPeriodCANFDMessageString(Msg.IntArbId, Msg.MeData.TrimEnd(), (byte)Msg.Dlc, Msg.Cycle, netstr);
                return 0;
            }
            catch 
            {
                return -1;
            }

        }

        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="Msg"></param>
        /// <returns></returns>
        public int TxDefMessage(FireMessage Msg)
        {
            try
            {
                return 0;
            }
            catch (Exception e)
            {
                return -1;
            }

        }

        /// <summary>
        /// 发送诊断数据_获取数据(会情况之前缓存的数据 不再获取缓存中的数据)
        /// </summary>
        /// <param name="Msg"></param>
        /// <returns></returns>
        public int TxDiagMessage(FireMessage Msg, string Rx_ID, object Rx_Data = null)
        {
            // Returns 0 once capture of responses has started and -1 when no frame starts it or
            // when any step throws.
            try
            {
                //clear msg area record msg
                ClearFlashMessage();
                // Clearing first means only frames from this exchange can reach ResdMessageList.
                ResdMessageList.Clear();

                _cd.CurDevice.TxFlowControlAutoSend = Msg.IsFlowControl;

                _cd.CurTxFlowControlId = Msg.IntArbId;
                // Rx_ID is parsed as hex, so "7E8" becomes 2024, and it is paired with the pattern
                // ".+". A non-hex Rx_ID throws and the method returns -1.
                _cd.CurDevice.SetSingleRxInfo(Convert.ToInt32(Rx_ID, 16), ".+", "");
                // Multi-frame sends pad with the fillbyte field, while single frames pad with the
                // tool setting's FillByte.
                if (Msg.IsMultiframe)
                {
                    _cd.CurDevice.TxMultiFrameString(Msg.IntArbId, Msg.DataBytes.TrimEnd(), Msg.IsFillMultiframe, fillbyte, 0, netstr);
                }
                else
                {
                    _cd.CurDevice.TxMsgString(Msg.IntArbId, Msg.DataBytes.TrimEnd(), FireConfigMode.instance._toolSetting.FillByte, false, true, true, netstr);
                }

                // After waiting for a frame with the argument 6000, the thread sleeps 20 ms more
                // before it takes the snapshot.
                _cd.CurDevice.WaitForFrameRx(6000);
                System.Threading.Thread.Sleep(20);
                // The copy is taken while holding the lock on StartMsgItems, so code that locks
                // the same list cannot change it during ToList.
                lock (_cd.StartMsgItems)
                {
                    this.GetedMessageList = _cd.StartMsgItems.ToList();
                }

                // The mode is chosen from Rx_Data. It is 0 when Rx_Data is null or neither a
                // string nor a list. It is 1 for a string of at most 8 space-separated tokens. It
                // is 2 for a longer string or a List<string>.
                int result = 0;
                string Rx_Data_str = "";
                List<String> Rx_Data_m = new List<string>();

                #region  Setting up response
                if (Rx_Data == null)
                {
                    result = 0;
                }
                if (Rx_Data as string != null)
                {
                    Rx_Data_str = Rx_Data as string;
                    if (Rx_Data_str.Split(' ').Count() > 8)
                    {
                        // For example, "0A 62 F1 90 01 02 03 04 05 06 07" has 11 tokens, so it is
                        // split into the frames "10 0A 62 F1 90 01 02 03" and "21 04 05 06 07 00
                        // 00 00" when the fill byte is 0x00.
                        Rx_Data_m = ToMulMes(Rx_Data_str, sfillbyte);
                        result = 2;
                    }
                    else
                        result = 1;
                }
                else if (Rx_Data as List<string> != null)
                {
                    result = 2;
                    (Rx_Data as List<string>).ForEach(x => Rx_Data_m.Add(x));
                }
                #endregion
                int resd = -1;
                bool _strt = false;
                foreach (MessageDetail item in GetedMessageList)
                {
                    // The ID is padded to two characters and compared by exact string equality, so
                    // its case and format must match Rx_ID as given, for example "7E8" against
                    // "7e8" fails.
                    string ardid = item.Network.ToString().Contains("LIN") ? item.Npid : item.ArbId;
                    ardid = ardid.PadLeft(2, '0');
                    if (ardid == Rx_ID)
                    {
                        // Once capture has started, every later frame with the same ID is kept,
                        // whatever its data.
                        if (_strt == true)
                        {
                            ResdMessageList.Add(item.DeepCopy());
                        }

                        else if (Rx_Data == null)
                        {
                            ResdMessageList.Add(item.DeepCopy());
                            _strt = true;
                        }
                        else
                        {
                            switch (result)
                            {
                                case 0:
                                    ResdMessageList.Add(item.DeepCopy());
                                    _strt = true;
                                    break;
                                case 1:
                                    // In mode 1 the expected string is a regular expression, so
                                    // the first frame whose data matches it starts capture; an
                                    // empty string never matches.
                                    if (Rx_Data_str != "")
                                    {
                                        if (Regex.IsMatch(item.DataBytes, Rx_Data_str))
                                        {
                                            ResdMessageList.Add(item.DeepCopy());
                                            _strt = true;
                                        }
                                    }
                                    break;
                                case 2:
                                    // In mode 2 the expected frames are matched in order. A match
                                    // keeps the frame and drops the head of the list, and a
                                    // non-matching frame is skipped. Capture starts only when the
                                    // list is empty, so resd stays -1 until every expected frame
                                    // has been seen. An empty list starts capture without keeping
                                    // the current frame.
                                    var FirstOfDa = Rx_Data_m.FirstOrDefault();
                                    if (FirstOfDa == null)
                                    {
                                        _strt = true;
                                    }
                                    else
                                    {
                                        string forStr = Rx_Data_m.FirstOrDefault();
                                        if (forStr != null)
                                        {
                                            if (Regex.IsMatch(item.DataBytes, forStr))
                                            {
                                                ResdMessageList.Add(item.DeepCopy());
                                                Rx_Data_m.Remove(forStr);
                                                if (Rx_Data_m.Count == 0)
                                                    _strt = true;
                                            }
                                        }
                                    }

                                    break;
                            }
                        }

                        if (_strt)
                        {
                            resd = 0;
                        }
                    }
                }

                return resd;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// 发送诊断数据
        /// </summary>
        /// <param name="Msg"></param>
        /// <returns></returns>
        public int TxDiagMessage(FireMessage Msg)
        {
            
            // Sends without clearing buffers, waiting or collecting responses, and returns 0 when
            // the send call does not throw.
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
                    // Fill-to-8-bytes is reset on every single-frame send and turned on only when
                    // the tool setting's IsFillMsg is set.
                    _cd.CurDevice.isFillto8bytes = false;
                    if (FireConfigMode.instance._toolSetting.IsFillMsg)
                        _cd.CurDevice.isFillto8bytes = true;
                    _cd.CurDevice.TxMsgString(Msg.IntArbId, Msg.DataBytes.TrimEnd(), FireConfigMode.instance._toolSetting.FillByte, false, true, true, netstr);
                }
                return 0;
            }
            catch
            {
                return -1;
            }


        }

        /// <summary>
        /// 发送诊断数据
        /// </summary>
        /// <param name="Msg"></param>
        /// <returns></returns>
        public int TxLinMessage(FireMessage Msg)
        {
            try
            {
                // Sends a LIN multi-frame request addressed by NAD, padded with the fillbyte field
                // and spaced by Msg.Stmin.
                _cd.CurDevice.TxMultiLinFrameString(Msg.NAD, Msg.DataBytes.Trim(), Msg.IntArbId, Msg.IsFillMultiframe, fillbyte,Msg.Stmin, netstr);
                return 0;
            }
            catch(Exception e)
            {
                return -1;
            }
            

        }
        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="Msg"></param>
        /// <returns></returns>
        public int TxMessage(FireMessage Msg)
        {
            try
            {
                // A plain send always uses the fill string "00", ignoring both fillbyte and the
                // tool setting.
                _cd.CurDevice.TxMsgString(Msg.IntArbId, Msg.DataBytes.TrimEnd(), "00", false, true, true, netstr);
                return 0;
            }
            catch
            {
                return -1;
            }

        }
        /// <summary>
        /// 初始化 解锁
        /// </summary>
        /// <param name="PhyID"></param>
        /// <param name="UnlockLevel"></param>
        /// <returns></returns>
        public int Unlock(byte UnlockLevel, string PhyID,string RxID)
        {
            // PhyID and RxID are hex strings that are stored on the config singleton before
            // _HandleUnlock runs on the current device. A true result gives 0; false, a bad hex
            // string or a failed cast to bool gives -1.
            try
            {
                FireConfigMode.instance.PhyId = Convert.ToInt32(PhyID, 16);
                FireConfigMode.instance.RxId = Convert.ToInt32(RxID, 16);
                FireConfigMode.instance.UnlockIsPadding = true;
                FireConfigMode.instance.UnlockLevel = UnlockLevel;
                var result = FireConfigMode.instance._HandleUnlock(_cd);
                return (bool)(result) == true ? 0 : -1;
            }
            catch
            {
                return -1;
            }

        }

        /// <summary>
        /// 设置发送列表
        /// </summary>
        public static string SetUpScheduleTableNetDefault(string ot)
        {

            // Takes the first DeFCuDevi key containing ot as a substring, so "CAN1" also matches a
            // key such as "CAN10" when that key comes first. When nothing matches, the default
            // pair's Key is null and "CAN1" is returned.
            var ot_key = FireConfigMode.instance.DeFCuDevi.FirstOrDefault(x => x.Key.Contains(ot));
            if (ot_key.Key != null)
                return ot_key.Key;
            return "CAN1";

        }

        /// <summary>
        /// 获取_查询当前通道
        /// </summary>
        /// <param name="ot"></param>
        /// <param name="net"></param>
        /// <returns></returns>
        private CurdDevice CurDeviceDefaultGet(string ot, ref byte net)
        {
            try
            {
                // The bus type is chosen by substring in the order LIN, CAN, IIC. The IIC branch
                // leaves net at 0, and a name with none of these substrings keeps the new empty
                // CurdDevice. Only a null from a Netstr lookup raises the exception.
                string str = SetUpScheduleTableNetDefault(ot);
                CurdDevice cd = new CurdDevice();
                net = 0;
                if (str.Contains("LIN"))
                {
                    cd = FireConfigMode.instance.NetstrLin(str, ref net);
                }
                else if (str.Contains("CAN"))
                {
                    cd = FireConfigMode.instance.NetstrCan(str, ref net);
                }
                else if (str.Contains("IIC"))
                {
                    cd = FireConfigMode.instance.NetstrIIC(str);
                }
                if (cd == null)
                    throw new Exception("无该设备索引");
                return cd;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Clears msg area shows and intermediate data.
        /// </summary>
        private void ClearFlashMessage(CurdDevice cd = null)
        {
            // With a device given, it clears that device's cyclic-receive dictionary and
            // multi-frame data and calls _HandleClearMessage, but only if the device is open. With
            // no device given, it repeats this for each open device in CuDevi, so
            // _HandleClearMessage runs once per open device.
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
                foreach (var item in FireConfigMode.instance.CuDevi)
                {
                    if (item.CurDevOpenFlag)
                    {
                        ClearFlashMessage(item);
                    }
                }
            }
        }

        /// <summary>
        /// whether have Data bit
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsDataBit(string value, bool IsDiag)
        {
            // Requires an ID plus data, for example "0x7E0 02 10 01" gives num 3. The ID must be
            // "0x" followed by at least two hex digits, and each of the num data tokens must be
            // two characters of hex or x/X.
            if (value.Split(' ').Count() == 1) 
                return false;  //have no data bit > return false

            int num = value.Split(' ').Count() - 1;
            if (Regex.IsMatch(value, "^0(x|X)[0-9a-fA-F]{2,}\\s(([0-9a-fA-F]|x|X){2}(?($)$|\\s)){" + num + "}"))
            {
                // A diagnostic line with exactly 8 data bytes whose first byte is "xx" in any case
                // is rejected.
                if ((num == 8) && Regex.IsMatch(value.Split(' ')[1], "(?i)[x]{2}" ) && IsDiag)
                    return false;
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// 报文解析 Can C使用的格式modelmsg_combox_text和按下SEND
        /// </summary>
        /// <param name="Data"></param>
        /// message area
        private bool CaesMessageAnalysis(string Data, bool IsDiag, ref FireMessage message)
        {
            try
            {
                // ArbId is set before any check, so a false return can still leave the message
                // partly filled.
                Data = Data.Trim();
                string[] SplitStr = Data.Split(' ');
                message.ArbId = SplitStr[0];
                int TruDataLen = 0;
                if (SplitStr.Count() > 1)
                {
                    // When the first data token is pure hex, TruDataLen is its value, so "02"
                    // gives 2 and "10" gives 16. When it is not pure hex, such as "xx", TruDataLen
                    // is the token count minus one.
                    if (IsHexadecimal(Data.Split(' ')[1])) { TruDataLen = Convert.ToInt32(Data.Split(' ')[1], 16); }
                    else { TruDataLen = Data.Split(' ').Count() - 1; }  //实际数据长度


                }

                #region Increase multiple frames

                // For a diagnostic line whose length byte is 8 or more, 9 or more tokens make it
                // multi-frame and fewer tokens reject it. For example, "0x7E0 10 01" gives length
                // 16 with only 3 tokens, so it returns false.
                if (TruDataLen >= 8 && IsDiag)  //------increase multiple frames
                {
                    // Frames of 8 data bytes whose first byte matches "30" or "32", such as
                    // flow-control frames, stay single.
                    if ((Data.Split(' ').Count() == 9) && Regex.IsMatch(Data.Split(' ')[1], "30|32")) //The diag does not increase the multi-frame
                    {
                    }
                    else
                    {

                        if (Data.Split(' ').Count() >= 9)   //Long direct data frame
                        {
                            message.IsMultiframe = true;
                        }
                        else //Don't send
                        {
                            return false;
                        }
                    }

                }
                else
                {
                    // Non-diagnostic lines, and diagnostic ones with a length byte below 8, are
                    // rejected when they carry more than 8 data bytes.
                    if (Data.Split(' ').Count() > 9) //Direct frame greater than 8
                    {
                        return false;
                    }
                }
                #endregion
                message.ArbId = IsMessageUpper(SplitStr[0]);
                // Dlc counts the data tokens, so "0x7E0 02 10 01" gives 3.
                message.Dlc = (byte)(SplitStr.Count() - 1);
                // Placeholder x or X characters in the data are sent as 0, after the ID is taken out.
                message.MeData = IsMessageUpper(string.Join(" ", SplitStr.Skip(1)).ToUpper().Replace("X", "0"));

                return true;
            }
            catch (Exception ex)
            {
                // On any exception the error is recorded, a marker is written to the console and
                // false is returned.
                ExceptionRecords.ExceptionRecord.RecordException(ex);
                Console.WriteLine(this.ToString() + ":1112");
                return false;
            }
        }

        /// <summary>
        /// 判断字符串是不是16进制 传入“”使用纯10进制判断 空字符串 有空格的为非 16进制
        /// </summary>
        /// <param name="value">字符串</param>
        /// <param name="head">16进制标志 文件 0x Excel 空</param>
        /// <returns></returns>
        private bool IsHexadecimal(string value, string head = "")
        {
            // A string that is empty or contains a space is never hex.
            if (value == "" || value.Contains(" ")) return false;

            // With the default empty head, any character outside 0-9, A-F and a-f makes the
            // pattern match, so "1F" gives true and "xx" gives false.
            if (!Regex.IsMatch(value, "(" + head + "[^A-Fa-f0-9]|s+?)+"))
                return true;
            return false;
        }
        /// <summary>
        /// 判断字符串数组是不是16进制 传入“”使用纯10进制判断 
        /// </summary>
        /// <param name="value">字符串</param>
        /// <param name="head">16进制标志 文件 0x Excel 空</param>
        /// <returns></returns>
        private bool IsHexadecimal(string[] value, string head = "")
        {
            // True only when every element passes the same pattern test; an empty array also gives
            // true because both counts are 0.
            var ienum = value.Where(s => !Regex.IsMatch(s, "(" + head + "[^A-Fa-f0-9]|s+?)+"));
            if (ienum.Count() == value.Count())
                return true;
            return false;
        }

        /// <summary>
        /// 将小写字母转化成大写
        /// </summary>
        /// value = "0X0F tesxfgs";
        private string IsMessageUpper(string value)
        {
            // A null or empty input gives "".
            string resultStr = "";
            if (!String.IsNullOrEmpty(value))
            {

                // Uppercases everything and turns each "0X" back into "0x", then restores "0X" for
                // a standalone "0x" token. For example, "0x7e0 0x 1a" gives "0x7E0 0X 1A".
                value = value.ToUpper().Replace("0X", "0x");
                resultStr = value.Replace("0x ", "0X ");//"0X"的处理
                string[] eee = resultStr.Split(' ');
                if (eee.Length > 1 && eee[eee.Length - 1] == "0x")
                {
                    eee[eee.Length - 1] = eee[eee.Length - 1].Replace("0x", "0X");
                    resultStr = string.Join(" ", eee);
                }
            }
            return resultStr;
        }
        /// <summary>
        /// 解析xxx yyy zzz类型报文
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public List<string> ToMulMes(string value,string pa="")
        {
            List<string> ResList = new List<string>();
            List<string> pci = new List<string>()
            { "10 ","21 ","22 ","23 ","24 ","25 ","26 "
            ,"27 ","28 ","29 ","2A ","2B ","2C ","2D ","2E ","2F "};
            if (pa == "")
            {
                pa = "00";
            }
            // The pattern takes runs of seven two-character tokens, so the input must use single
            // spaces between bytes.
            Regex reg = new Regex(@"((..[ ]?){7})");
            // The frame count comes from the first byte read as hex length, for example "0A" gives
            // ceil(10 / 7.0) = 2.
            double ele = System.Math.Ceiling(Convert.ToInt32(Regex.Match(value, "^..").Value, 16) / 7.0);
            MatchCollection matches = reg.Matches(value);
            string str2 = reg.Replace(value, "").Trim();
            // The leftover tokens after the full groups are padded with pa to seven bytes.
            str2 = str2 + " " + string.Join(" ", Enumerable.Repeat(pa, 7 - str2.Split(' ').Count()).ToArray());//不足7执行补齐
            int i = 0;
            foreach (var match in matches)
            {
                ResList.Add((pci[i] + match).Trim());//加入PCI
                i++;
            }
            // The PCI prefixes run "10" and then "21" to "2F", so at most 16 frames can be built.
            // Past that, indexing pci throws.
            ResList.Add((pci[i] + str2).Trim());//加入最后PCI
            i++;
            // Frames made only of filler are added until the count implied by the length byte is
            // reached.
            while (ele > ResList.Count())
            {
                ResList.Add(pci[i] + string.Join(" ", Enumerable.Repeat(pa, 7).ToArray()));
                i++;
            }
            return ResList;
        }
        /// <summary>
        /// 多帧转换 3H 03323354 - > 0323354
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public string MulMesToStr(List<string> value)
        {
            List<string> FormatRes = new List<string>();
            List<string> pci = new List<string>()
            { "10 ","21 ","22 ","23 ","24 ","25 ","26 "
            ,"27 ","28 ","29 ","2A ","2B ","2C ","2D ","2E ","2F "};
            List<string> str = new List<string>();
            // Removes the first token of each frame, the ID with or without "0x", by deleting
            // everything up to the first space.
            value.ForEach(x => str.Add(Regex.Replace(x, "^(0x)?.*?[ ]", "")));//去除ID

            // Removes one leading PCI of "10 " or "21 " to "2F ". For example, "0x7E8 10 0A 62"
            // and "0x7E8 21 04 05" join to "0A 62 04 05".
            Regex reg = new Regex(string.Format(@"^({0})", string.Join("|", pci)));
            foreach (var m in str)
            {
                FormatRes.Add(reg.Replace(m, ""));
            }
            return string.Join(" ", FormatRes);
        }
        
        /// <summary>
        /// 当前时间
        /// </summary>
        public void InitMSGLog()
        {   
            // Sets lowercase am/pm designators on the format info, which is then passed to the CSV
            // log creation.
            DateTimeFormatInfo timeDfi = new DateTimeFormatInfo();
            timeDfi.AMDesignator = "am";
            timeDfi.PMDesignator = "pm";
            FireConfigMode.instance.CreatInitCsvFile(timeDfi);
        }
        public void SaveMSGLog()
        {
            // Saves each device's log in CuDevi order; the first exception stops the loop and is
            // recorded.
            try
            {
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
        /// <summary>
        /// 报文格式转化
        /// </summary>
        /// <param name="ardid"></param>
        /// <param name="bytcont"></param>
        /// <param name="Ispaw"></param>
        /// <returns></returns>
        public string MSGCont(string ardid, string bytcont, string Ispa = "")
        {
            string pad="";
            // Pads the data to 8 bytes only when a pad value is given. For example, ("0x7E0", "02
            // 10 01", "00") adds five "00" and gives "0x7E0 02 10 01 00 00 00 00 00".
            if(Ispa!="")
            {
                if(bytcont.Split(' ').Count()<8){ 
                pad= string.Join(" ", Enumerable.Repeat(Ispa, 8 - bytcont.Split(' ').Count()));
                }
            }

            return string.Join(" ", ardid, bytcont, pad).Trim();
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="IsDiag"></param>
        /// <returns></returns>
        public FireMessage OperationMes(string Data, bool IsDiag,out string er)
        {
            // The message is always returned, even when parsing fails, so callers must check er,
            // which is non-empty on failure.
            er = "";
            string ids = "";
            bool IsMsgMulFlag = true;
            bool IsFlowControl = true;
            bool IsAutoArc = true;
            bool IsAutoCrc = true;
            string IsNowFlowControl = "";
            string findTime = "";
            FireMessage ToSendMsg = new FireMessage();
            // Only a lowercase "0x" prefix is detected before "0x" is prepended.
            if (!Data.StartsWith("0x")) { Data = "0x" + Data; }//giving the arbutionid 0x head
            if (IsDataBit(Data, IsDiag))
            {
                try
                {
                    if (CaesMessageAnalysis(Data, IsDiag, ref ToSendMsg))
                    {
                        #region modle msg 转化
                        // Every parsed message gets fixed flags: flow control, multi-frame fill,
                        // auto ARC and auto CRC are all true, and the current flow control and
                        // delay time are empty.
                        ToSendMsg.IsFlowControl = IsFlowControl;
                        ToSendMsg.IsFillMultiframe = IsMsgMulFlag;
                        ToSendMsg.IsNowFlowControl = IsNowFlowControl;
                        ToSendMsg.IsAutoArc = IsAutoArc;
                        ToSendMsg.IsAutoCrc = IsAutoCrc;
                        ToSendMsg.SpecialDelayTime = findTime;
                    }
                        #endregion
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
            return ToSendMsg;
        }

        #endregion
    }
}
