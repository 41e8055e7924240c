using System;

namespace WelreTia
{
    /// <summary>
    /// Plain data holder with public fields; strings start empty rather than null, so callers can
    /// read them before any module data is loaded.
    /// </summary>
    public class VC02A_ConfigInfo
    {
        //用于保存VC-02A的配置信息
        public string CANFD_ModuleID = "";  //ISO CANFD模块ID
        public int FlashChipID;//FLash型号ID
        public string HardwareVersion = "";//硬件版本号
        public string SoftwareVersion = "";//软件版本号
        public int ExPower;//外接电源类型
        public int UsbPower;//USB对外接口属性
        /// <summary>
        /// Defaults to DateTime.MinValue until a real clock value is assigned.
        /// </summary>
        public DateTime RTC = new DateTime();//RTC时间
        public bool EthPowerEnable;//以太网控制器状态
        public bool WifiPowerEnable;//WiFi热点状态            
        public byte ExInrptType;//开关量输入信号类型
        public int AnalIO_Level;//模拟量输出信号电压
        public byte DigitIO_Level;//开关量输出信号电平
    };
}
