/*
 * The main window binds to the shared MainViewModel, asks for a project first, then starts a
 * device search. Its buttons open tool windows, and single-instance windows are reused through
 * their IsWindow/IsHwnd statics. Other buttons load DBC or LDF files into new message-page tabs,
 * and load errors are shown in a message box. LDF pages are numbered 1 to 4 by a counter that
 * advances only after a load succeeds.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GarvoLor.ViewModel;
using GarvoLor.Windows;
using ObneVan.EnumDefine;
using RenbeMex;
using RenbeMex.CustomLib;
using WpfControls.SimpleMsg;
using WpfControls.Themes;

namespace GarvoLor
{
    /// <summary>
    /// The program's main window: the project is chosen first, then the devices, the program's
    /// windows, the CAN/LIN message pages and the user pages are reached from here.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Counts the LDF pages loaded so far; the next page gets _ldfCount + 1, and loading stops
        /// once it reaches 4.
        /// </summary>
        private int _ldfCount;

        public MainWindow()
        {
            InitializeComponent();
            DataContext = ViewModelLocator.MainStatic;
            // The project every later window works in; StartWin lists the folders under config.
            if (new StartWin().ShowDialog() == true)
            {
                // Project config loads only when StartWin returns true; cancelling skips it, yet
                // the device search below still runs.
                WelreTia.FireConfigMode.instance.initAll();
            }
            // The devices are searched once as the window opens; 刷新设备 searches again.
            ViewModelLocator.MainStatic.RefreshDeviceCommand.Execute(null);
        }

        private void DeviceSet_Click(object sender, RoutedEventArgs e)
        {
            new DeviceSetBox { Owner = this }.Show();
        }

        private void Option_Click(object sender, RoutedEventArgs e)
        {
            new OptionWindow { Owner = this }.Show();
        }

        private void Signal_Click(object sender, RoutedEventArgs e)
        {
            new SignalWindow { Owner = this, IdMsgItems = ViewModelLocator.MainStatic.IdMsgItems }.Show();
        }

        private void PortConfig_Click(object sender, RoutedEventArgs e)
        {
            // An already open window is brought to the front instead of a second one being opened.
            if (NewPortWind.IsWindow)
                NewPortWind.IsHwnd.Activate();
            else
                new NewPortWind().Show();
        }

        private void Config_Click(object sender, RoutedEventArgs e)
        {
            if (ConfigWindow.IsWindow)
                ConfigWindow.IsHwnd.Activate();
            else
                new ConfigWindow().Show();
        }

        private void MessageLook_Click(object sender, RoutedEventArgs e)
        {
            if (WindowMessageLook.IsWindow)
                WindowMessageLook.IsHwnd.Activate();
            else
                new WindowMessageLook().Show();
        }

        /// <summary>
        /// The path the user picks, or null.
        /// </summary>
        private string PickFile(string title)
        {
            FendarenMessageSelectDoc select = new FendarenMessageSelectDoc { Owner = this };
            select.SettingShow(title);
            // Null also covers a picked path that no longer exists, so callers need only a null
            // check.
            return select.ShowDialog() == true && File.Exists(select.DocPathInfo) ? select.DocPathInfo : null;
        }

        private void LoadDbc_Click(object sender, RoutedEventArgs e)
        {
            string path = PickFile("选择DBC文件(XML)");
            if (path == null) return;
            try
            {
                // Every DBC page is tagged DBC1; LoadDbc also adds the file's messages to the
                // shared decode list.
                PageViewer2 page = new PageViewer2 { MessageBelong = "DBC1" };
                page.DbcFileHandle = ViewModelLocator.MainStatic.LoadDbc(path);
                AddTab(Path.GetFileNameWithoutExtension(path), page);
            }
            catch (Exception ex)
            {
                FendarenMessageBox.Instance.Show(this, ex.Message);
            }
        }

        private void LoadLdf_Click(object sender, RoutedEventArgs e)
        {
            // A fifth LDF is ignored silently, matching the four schedule name lists that LoadLdf
            // indexes by index - 1.
            if (_ldfCount == 4) return;
            string path = PickFile("选择LDF文件");
            if (path == null) return;
            try
            {
                int index = _ldfCount + 1;
                WelreTia.LdfFileHandle ldf = ViewModelLocator.MainStatic.LoadLdf(path, index);
                PageViewer2 page = new PageViewer2 { MessageBelong = "LDF" + index };
                page.LdfFileHandle = ldf;
                // Only the current device's channels whose names start with LIN are offered; with
                // no device the list is empty.
                var lins = ViewModelLocator.MainStatic.AisleList?.Select(x => x.AisleID).Where(x => x.ToString().StartsWith("LIN"));
                page.EnabledLinNetList = new ObservableCollection<eNetWorkID>(lins ?? new eNetWorkID[0]);
                // Schedule tables go into a shared dictionary keyed by schedule name, so a later
                // LDF with the same names replaces the earlier tables.
                ViewModelLocator.MainStatic.LoadSchedules(ldf, page.MessageNet);
                AddTab(Path.GetFileNameWithoutExtension(path), page);
                // Set last, so a load that throws leaves the counter unchanged and the same index
                // is used on the next try.
                _ldfCount = index;
            }
            catch (Exception ex)
            {
                FendarenMessageBox.Instance.Show(this, ex.Message);
            }
        }

        private void NewPage_Click(object sender, RoutedEventArgs e)
        {
            // Named from the tab count before adding, e.g. with two tabs already open the new tab
            // is Page2.
            CustomPageTabItem tab = new CustomPageTabItem("Page" + MainTabs.Items.Count);
            MainTabs.Items.Add(tab);
            tab.IsSelected = true;
        }

        private void AddTab(string header, UIElement content)
        {
            TabItem tab = new TabItem { Header = header, Content = content };
            MainTabs.Items.Add(tab);
            tab.IsSelected = true;
        }
    }
}
