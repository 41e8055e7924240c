using System.Windows;
using System.Windows.Controls;

namespace WpfControls.SimpleMsg
{
    /// <summary>
    /// Settings of a VC01 CAN channel: name, bit rate, CAN FD data rate and terminal resistor.
    /// </summary>
    public partial class PortWind_VC01CANControl : UserControl
    {
        public PortWind_VC01CANControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The boxes follow the channel's open state; the CAN FD rate shows only where the
        /// channel carries CAN FD.
        /// </summary>
        public void Init(bool bo, bool isCanFd)
        {
            SetEnabled(bo);
            this.FdPanel.Visibility = isCanFd ? Visibility.Visible : Visibility.Collapsed;
        }

        private void SetEnabled(bool bo)
        {
            this.CanChannleDefin.IsEnabled = bo;
            this.TB_CanBaud.IsEnabled = bo;
            this.TB_CanFDBaud.IsEnabled = bo;
            this.CanRes.IsEnabled = bo;
        }

        private void checkEnable_Checked(object sender, RoutedEventArgs e)
        {
            SetEnabled(true);
        }

        private void checkUnEnable_Checked(object sender, RoutedEventArgs e)
        {
            SetEnabled(false);
        }
    }
}
