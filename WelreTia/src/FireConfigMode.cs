using ExceptionRecords;
using FendarenCommon;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using WelreTia.EnumDefine;
using WelreTia.Setting;
using WelreTia.StructDefine;

namespace WelreTia
{
    /// <summary>
    /// The devices of the port configuration, the channel names defined on them, and the settings
    /// of the chosen project.
    /// </summary>
    public class FireConfigMode
    {
        public static readonly FireConfigMode instance = new FireConfigMode();

        /// <summary>
        /// Channel name (CAN1, LIN1, IIC1…) to its device and network, as the port configuration
        /// saved them.
        /// </summary>
        public Dictionary<string, DefinitionCurChann> DeFCuDevi = new Dictionary<string, DefinitionCurChann>();

        public ObservableCollection<CurdDevice> CuDevi = new ObservableCollection<CurdDevice>();

        public ToolSetting _toolSetting;

        public VSpySetting SpySetting;

        /// <summary>
        /// Addressing of the security access that _HandleUnlock runs.
        /// </summary>
        public int PhyId, RxId;
        public bool UnlockIsPadding;
        public byte UnlockLevel;

        /// <summary>
        /// The CSV file SaveMsgLog appends to; CreatInitCsvFile starts a new one.
        /// </summary>
        public string CsvFilePath = AppDomain.CurrentDomain.BaseDirectory + "Csv\\MessageLog.csv";

        private FireConfigMode()
        {
            initAll();
        }

        /// <summary>
        /// Reloads the tool setting and the chosen product's VSpySetting.xml.
        /// </summary>
        public void initAll()
        {
            _toolSetting = new ToolSetting();
            SpySetting = new VSpySetting();
            try
            {
                XmlSerializerHelper.Load(out _toolSetting, ConfigMode.ConfigMain.FireSetting_Path);
                XmlSerializerHelper.Load(out SpySetting, ConfigMode.ConfigMain.Config_Path + "\\" + _toolSetting.HostPlantName + "\\" + _toolSetting.ProjectName + "\\" + _toolSetting.ProductName + "\\VSpySetting.xml");
            }
            catch (Exception ex)
            {
                ExceptionRecord.RecordException(ex);
            }
        }

        private CurdDevice Netstr(string name, bool isLin, ref eNetWorkID net)
        {
            DefinitionCurChann chann;
            if (name == null || !DeFCuDevi.TryGetValue(name, out chann)) return null;
            net = isLin ? chann.CurLinNetWorkID : chann.CurCanNetWorkID;
            if (net == eNetWorkID.NONE) net = isLin ? chann.CurCanNetWorkID : chann.CurLinNetWorkID;
            return chann._cd;
        }

        /// <summary>
        /// The device of the CAN channel name, and its network in net; null for an unknown name.
        /// </summary>
        public CurdDevice NetstrCan(string name, ref byte net)
        {
            eNetWorkID id = (eNetWorkID)net;
            CurdDevice cd = Netstr(name, false, ref id);
            net = (byte)id;
            return cd;
        }

        public CurdDevice NetstrLin(string name, ref byte net)
        {
            eNetWorkID id = (eNetWorkID)net;
            CurdDevice cd = Netstr(name, true, ref id);
            net = (byte)id;
            return cd;
        }

        public CurdDevice NetstrLin(string name, ref eNetWorkID net)
        {
            return Netstr(name, true, ref net);
        }

        public CurdDevice NetstrIIC(string name)
        {
            eNetWorkID net = eNetWorkID.NONE;
            return Netstr(name, false, ref net);
        }

        /// <summary>
        /// Searches the devices again and lists them in CuDevi.
        /// </summary>
        public void _HandleRefreshDevice()
        {
            NeoDeviceManager.instance.RefreshDevice();
            CuDevi.Clear();
            foreach (FendarenNeoDevice device in NeoDeviceManager.instance.NeoDeviceCol)
            {
                CuDevi.Add(new CurdDevice { CurDevice = device });
            }
        }

        /// <summary>
        /// Opens a closed device and closes an open one.
        /// </summary>
        public void OpenCloseDevice(CurdDevice cd)
        {
            if (cd.CurDevice.OpenFlag)
                cd.CurDevice.Close();
            else
                cd.CurDevice.Open();
        }

        public void TryCurDeviceOpenToClose()
        {
            foreach (CurdDevice cd in CuDevi)
            {
                cd.CurDevice.Close();
            }
        }

        /// <summary>
        /// Applies the channel settings saved on the device.
        /// </summary>
        public void ChangeSetting(CurdDevice cd)
        {
            cd.CurDevice.ApplyDeviceChannel();
        }

        public void _HandleClearMessage()
        {
            foreach (CurdDevice cd in CuDevi)
            {
                cd.CurDevice.ClearMessage();
            }
        }

        /// <summary>
        /// Starts a new CSV log in the Csv folder beside the exe, named by the time.
        /// </summary>
        public void CreatInitCsvFile(DateTimeFormatInfo dateTimeFormatInfo)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory + "Csv\\";
            Directory.CreateDirectory(dir);
            CsvFilePath = dir + DateTime.Now.ToString("yyyy-MM-dd tt hh-mm-ss", dateTimeFormatInfo) + ".csv";
            File.WriteAllText(CsvFilePath, "Device,Time,Network,ID,Data" + Environment.NewLine);
        }

        /// <summary>
        /// Security access at UnlockLevel from PhyId to RxId: asks for the seed. The key algorithm
        /// of the ECU is not part of the tool, so only an ECU that answers with a zero seed (already
        /// unlocked) counts as unlocked. Null when no answer came.
        /// </summary>
        public bool? _HandleUnlock(CurdDevice cd)
        {
            string netstr = DeFCuDevi.FirstOrDefault(x => x.Value._cd == cd && x.Key.Contains("CAN")).Key;
            if (netstr == null) return null;
            string fill = UnlockIsPadding ? (_toolSetting.FillByte ?? "00") : "";
            cd.CurDevice.SetSingleRxInfo(RxId, "^.. 67 " + UnlockLevel.ToString("X2"), "");
            bool fillto8 = cd.CurDevice.isFillto8bytes;
            cd.CurDevice.isFillto8bytes = UnlockIsPadding;
            cd.CurDevice.TxMsgString(PhyId, "02 27 " + UnlockLevel.ToString("X2"), fill, false, true, true, netstr);
            cd.CurDevice.isFillto8bytes = fillto8;
            if (!cd.CurDevice.WaitForFrameRx(2000)) return null;
            MessageDetail reply;
            lock (cd.StartMsgItems)
            {
                reply = cd.StartMsgItems.Last(x => x.ArbId == Convert.ToString(RxId, 16).ToUpper());
            }
            string[] bytes = reply.DataBytes.Split(' ');
            int length = Convert.ToInt32(bytes[0], 16);
            return bytes.Skip(3).Take(length - 2).All(x => x == "00");
        }
    }
}
