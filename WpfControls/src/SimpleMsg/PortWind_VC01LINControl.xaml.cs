using System.Windows;
using System.Windows.Controls;

namespace WpfControls.SimpleMsg
{
    /// <summary>
    /// Settings of a VC01 or VC02A LIN channel: name and bit rate.
    /// </summary>
    public partial class PortWind_VC01LINControl : UserControl
    {
        public PortWind_VC01LINControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The boxes follow the channel's open state.
        /// </summary>
        public void Init(bool bo)
        {
            this.LinChannleDefin.IsEnabled = bo;
            this.TB_LinBaud.IsEnabled = bo;
        }

        private void checkEnable_Checked(object sender, RoutedEventArgs e)
        {
            Init(true);
        }

        private void checkUnEnable_Checked(object sender, RoutedEventArgs e)
        {
            Init(false);
        }
    }
}
