using System.Windows;
using System.Windows.Controls;
using WelreTia;

namespace WpfControls.SimpleMsg
{
    /// <summary>
    /// Settings of the VS01 IIC channel: its name, with the touch settings of the project.
    /// </summary>
    public partial class PortWind_VS01IICControl : UserControl
    {
        public PortWind_VS01IICControl(FendarenNeoDevice cd)
        {
            InitializeComponent();
        }

        private void checkEnable_Checked(object sender, RoutedEventArgs e)
        {
            this.IICChannleDefin.IsEnabled = true;
        }

        private void checkUnEnable_Checked(object sender, RoutedEventArgs e)
        {
            this.IICChannleDefin.IsEnabled = false;
        }
    }
}
