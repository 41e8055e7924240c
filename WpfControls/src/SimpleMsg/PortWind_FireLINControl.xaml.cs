/*
 * Code-behind for a panel in which the LIN baud-rate box and the channel control are always
 * switched on or off as a pair, by Init or by two checkbox handlers.
 */
using System.Windows;
using System.Windows.Controls;

namespace WpfControls.SimpleMsg
{
    /// <summary>
    /// PortWind_FireLINControl.xaml 的交互逻辑
    /// </summary>
    public partial class PortWind_FireLINControl : UserControl
    {
        public PortWind_FireLINControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the starting state of both controls; true enables them and false disables them.
        /// </summary>
        public void Init(bool bo)
        {
            if (bo == true)
            {
                this.TB_LinBaud.IsEnabled = true;
                this.LinChannleDefin.IsEnabled = true;
            }
            else
            {

                this.TB_LinBaud.IsEnabled = false;
                this.LinChannleDefin.IsEnabled = false;
            }
        }
        #region CheckBox

        /// <summary>
        /// Enable and disable come only from the Checked events of two separate checkboxes;
        /// unchecking one changes nothing.
        /// </summary>
        private void checkEnable_Checked(object sender, RoutedEventArgs e)
        {
            this.TB_LinBaud.IsEnabled = true;
            this.LinChannleDefin.IsEnabled = true;
        }
        private void checkUnEnable_Checked(object sender, RoutedEventArgs e)
        {
            this.TB_LinBaud.IsEnabled = false;
            this.LinChannleDefin.IsEnabled = false;
        }
        #endregion
    }
}
