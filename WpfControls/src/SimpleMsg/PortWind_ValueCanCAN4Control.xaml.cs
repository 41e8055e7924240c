/*
 * Code-behind for a panel with three controls, the CAN baud box, the CAN FD baud box and the
 * channel control, which are always enabled or disabled as a group by Init or by two checkbox
 * handlers.
 */
using System.Windows;
using System.Windows.Controls;

namespace WpfControls.SimpleMsg
{
    /// <summary>
    /// PortWind_ValueCanCAN4Control.xaml 的交互逻辑
    /// </summary>
    public partial class PortWind_ValueCanCAN4Control : UserControl
    {
        public PortWind_ValueCanCAN4Control()
        {
            InitializeComponent();        
            
        }

        /// <summary>
        /// Sets the starting state: true enables all three controls and false disables all three.
        /// Any new control must also be added here and in both handlers.
        /// </summary>
        public void Init(bool bo)
        {
            if (bo == true)
            {
                this.TB_CanBaud.IsEnabled = true;
                this.TB_CanFDBaud.IsEnabled = true;
                this.CanChannleDefin.IsEnabled = true;
            }
            else
            {

                this.TB_CanBaud.IsEnabled = false;
                this.TB_CanFDBaud.IsEnabled = false;
                this.CanChannleDefin.IsEnabled = false;
            }
        }
        #region CheckBox

        /// <summary>
        /// Only the Checked events are handled, one handler per checkbox; Unchecked leaves the
        /// state as it is.
        /// </summary>
        private void checkEnable_Checked(object sender, RoutedEventArgs e)
        {
            this.TB_CanBaud.IsEnabled = true;
            this.TB_CanFDBaud.IsEnabled = true;
            this.CanChannleDefin.IsEnabled = true;
        }
        private void checkUnEnable_Checked(object sender, RoutedEventArgs e)
        {
            this.TB_CanBaud.IsEnabled = false;
            this.TB_CanFDBaud.IsEnabled = false;
            this.CanChannleDefin.IsEnabled = false;
        }
        #endregion
    }
}
