/*
 * Code-behind for a device settings window that works through two shared singletons, the view
 * model locator's main instance and the device manager instance. On load it checks the view
 * model's current device and, when there is none, executes the view model's refresh command. The
 * toggle and combo box handlers instead check the device manager's current device and copy its
 * channel list into the view model. The check box handlers do nothing.
 */
using ObneVan;
using CustomCtrlLib.window;
using System.Windows;
using System.Windows.Controls;

namespace GarvoLor
{
    /// <summary>
    /// DeviceSetBox.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceSetBox : CustomWindow
    {
        public DeviceSetBox()
        {
            InitializeComponent();
        }

        private void CustomWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The refresh runs only when no device is set, so reopening the window with a device
            // already chosen triggers no refresh.
            if (ViewModel.ViewModelLocator.MainStatic.CurDevice==null)
            {
                ViewModel.ViewModelLocator.MainStatic.RefreshDeviceCommand.Execute(null);
            }
        }

        private void ToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            // Reassigns the channel list from the current device so the view model republishes it;
            // with no device the list stays as it is.
            if (NeoDeviceManager.instance.CurDevice != null)
                ViewModel.ViewModelLocator.MainStatic.AisleList = NeoDeviceManager.instance.CurDevice.AisleList;
        }

        private void ToggleButton_Unchecked(object sender, RoutedEventArgs e)
        {
            // Same reassignment as on check, so both toggle states republish the channel list.
            if (NeoDeviceManager.instance.CurDevice != null)
                ViewModel.ViewModelLocator.MainStatic.AisleList = NeoDeviceManager.instance.CurDevice.AisleList;
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection change republishes the list in the same way.
            if (NeoDeviceManager.instance.CurDevice != null)
                ViewModel.ViewModelLocator.MainStatic.AisleList = NeoDeviceManager.instance.CurDevice.AisleList;
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {

        }
    }
}
