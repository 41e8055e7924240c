/*
 * Shows the connection dialog on a click. Once the dialog reports success, writes a one-line
 * summary of the chosen link into tbConnection. The summary is read from static members of
 * DeviceConnectionWindow, not from the dialog instance.
 */
using System.Windows;
using ApplicationWDemo.ZENTABEX;
using ApplicationWDemo.ZENTABEX.Common;

namespace ApplicationWDemo
{
    /// <summary>
    /// Opens the connection dialog and shows the connection it made.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void Connect_Click(object sender, RoutedEventArgs e)
        {
            DeviceConnectionWindow dialog = new DeviceConnectionWindow { Owner = this, ParentWindow = this };
            // A cancelled or closed dialog (false or null) leaves the text as it was.
            if (dialog.ShowDialog() != true) return;
            // The LAN case formats the four address parts and the port; every other device type
            // shows the serial, baud and node fields of Ldcm instead.
            if (DeviceConnectionWindow._deviceType == HardwareTypes.NEODEVICE_CAEACT01B_LAN)
            {
                var lan = DeviceConnectionWindow.Lldcm;
                tbConnection.Text = string.Format("已连接 {0}：{1}.{2}.{3}.{4}:{5}", lan.DeviceTypevalue, lan.LocalIP1, lan.LocalIP2, lan.LocalIP3, lan.LocalIP4, lan.PortNumber);
            }
            else
            {
                var rs485 = DeviceConnectionWindow.Ldcm;
                tbConnection.Text = string.Format("已连接 {0}：{1}，{2}，节点 {3}", rs485.DeviceTypevalue, rs485.SerialNumberValue, rs485.BaudRateValue, rs485.NodeIDValue);
            }
        }
    }
}
