using System.Windows.Controls;

namespace RenbeMex
{
    /// <summary>
    /// The button of BitsTx's template that sends the frame once (BitsTx.SingleFrameTxCommand).
    /// </summary>
    public class TxButton : Button
    {
    }
}
