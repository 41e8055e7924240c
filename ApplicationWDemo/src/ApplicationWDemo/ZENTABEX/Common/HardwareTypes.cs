namespace ApplicationWDemo.ZENTABEX.Common
{
    /// <summary>
    /// How a CT01B adapter is reached: CAN, RS485 or Ethernet.
    /// </summary>
    public enum HardwareTypes
    {
        NEODEVICE_CAEACT01B,
        NEODEVICE_CAEACT01B_RS485,
        NEODEVICE_CAEACT01B_LAN,
    }
}
