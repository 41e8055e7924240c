/*
 * Code-behind for a panel in which the CAN baud-rate box and the channel control are always
 * enabled or disabled together, either by Init or by two checkbox handlers.
 */
using System.Windows;
using System.Windows.Controls;

namespace WpfControls.SimpleMsg
{
    /// <summary>
    /// PortWind_FireCANControl.xaml 的交互逻辑
    /// </summary>
    public partial class PortWind_FireCANControl : UserControl
    {
        public PortWind_FireCANControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the starting state: true enables both controls and false disables both, the same as
        /// the Checked handlers.
        /// </summary>
        public void Init(bool bo)
        {
            if (bo == true)
            {
                this.TB_CanBaud.IsEnabled = true;
                this.CanChannleDefin.IsEnabled = true;
            }
            else
            {
                this.TB_CanBaud.IsEnabled = false;
                this.CanChannleDefin.IsEnabled = false;
            }
        }

        /// <summary>
        /// Enable and disable each come from a separate Checked handler; nothing reacts to
        /// Unchecked.
        /// </summary>
        private void checkEnable_Checked(object sender, RoutedEventArgs e)
        {
            this.TB_CanBaud.IsEnabled = true;
            this.CanChannleDefin.IsEnabled = true;
        }

        private void checkUnEnable_Checked(object sender, RoutedEventArgs e)
        {
            this.TB_CanBaud.IsEnabled = false;
            this.CanChannleDefin.IsEnabled = false;
        }
    }
}
