namespace WelreTia.Setting
{
    /// <summary>
    /// The connection of a CT01B adapter: over RS485 (port, baud rate, node) or over the network
    /// (address, port). An empty port or baud rate means none was chosen.
    /// </summary>
    public class SerialPortSetting
    {
        public string DeviceType { get; set; }
        public string SerialNumber { get; set; } = "";
        public string BaudRate { get; set; } = "";
        public string LocalIP { get; set; }
        public int NodeID { get; set; }
        public int PortNumber { get; set; }
    }
}
