namespace WpfControls.SimpleMsg
{
    /// <summary>
    /// Settings of a VC02A CAN channel: the same boxes as a VC01 CAN channel.
    /// </summary>
    public class PortWind_VC02ACANControl : PortWind_VC01CANControl
    {
    }
}
