/*
 * Connection dialog that lets the user choose how to reach the device (CAN, RS485 or Ethernet),
 * fills its fields from SerialPortSetting.xml, and on confirm opens the link and writes the choice
 * back to that file. Two static view models hold the RS485 and LAN fields. The constructor and the
 * combo-box handler pick which of them is the DataContext and which panel is visible. They also
 * set the static _deviceType, which decides what the confirm and one-click-search buttons do. The
 * connection objects ccr and ccl, the models and NodeIDValue are static, so their values outlive
 * this window and are shared by every opening of it.
 */
using ApplicationWDemo.ZENTABEX.Common;
using FendarenCommon;
using WelreTia.Setting;
using System;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace ApplicationWDemo.ZENTABEX
{
    /// <summary>
    /// Interaction logic for DeviceConnectionWindow.xaml
    /// </summary>
    public partial class DeviceConnectionWindow : Window
    {
        /// <summary>
        /// RS485设备
        /// </summary>
        public static readonly LoadRS485DeviceConnectionModel Ldcm = new LoadRS485DeviceConnectionModel();

        /// <summary>
        /// LAN设备
        /// </summary>
        public static readonly LoadLANDeviceConnectionModel Lldcm = new LoadLANDeviceConnectionModel();

        /// <summary>
        /// Replaced on each Load call, so it holds what was last read from SerialPortSetting.xml,
        /// not what the user has typed since.
        /// </summary>
        private SerialPortSetting SerialPortSet = new SerialPortSetting();

        /// <summary>
        /// 创建一个RS485设备类
        /// </summary>
        public static CAEACT01B_RS485 ccr = new CAEACT01B_RS485();

        /// <summary>
        /// 创建一个LAN设备类
        /// </summary>
        public static CAEACT01B_LAN ccl = new CAEACT01B_LAN();

        /// <summary>
        /// 设备类型 Default
        /// </summary>
        public static HardwareTypes _deviceType = HardwareTypes.NEODEVICE_CAEACT01B_RS485;

        private MainWindow parentWindow = null;

        /// <summary>
        /// 节点的值
        /// </summary>
        public static int NodeIDValue = 0;

        /// <summary>
        /// 主界面的值
        /// </summary>
        public MainWindow ParentWindow { get => parentWindow; set => parentWindow = value; }

        /// <summary>
        /// DeviceConnectionWindow
        /// </summary>
        public DeviceConnectionWindow()
        {
            InitializeComponent();
            // Reads the last saved connection choice; a successful confirm rewrites this same
            // file, so the dialog reopens with those values.
            XmlSerializerHelper.Load(out SerialPortSet, AppDomain.CurrentDomain.BaseDirectory + "SerialPortSetting.xml");
            // With no saved file, or a saved type other than Ethernet, the RS485 panel shows.
            if (SerialPortSet.DeviceType != "转以太网")
            {
                // Any saved type other than Ethernet, including 转CAN, opens as RS485, and
                // DeviceTypevalue is forced to 转RS485 so a later save records RS485.
                _deviceType = HardwareTypes.NEODEVICE_CAEACT01B_RS485;
                RS485Inter.Visibility = Visibility.Visible;
                LANInter.Visibility = Visibility.Hidden;
                Ldcm.DeviceTypevalue = "转RS485";
                Ldcm.SerialNumberValue = SerialPortSet.SerialNumber;
                Ldcm.BaudRateValue = SerialPortSet.BaudRate;
                // The model setter drops a saved node outside 0–255 and keeps its previous value.
                Ldcm.NodeIDValue = SerialPortSet.NodeID;
                DataContext = Ldcm;
            }
            else if (SerialPortSet.DeviceType == "转以太网")
            {
                _deviceType = HardwareTypes.NEODEVICE_CAEACT01B_LAN;
                LANInter.Visibility = Visibility.Visible;
                RS485Inter.Visibility = Visibility.Hidden;
                Lldcm.DeviceTypevalue = SerialPortSet.DeviceType;
                var SEG = SerialPortSet.LocalIP.Split('.');
                if (SEG.Count() >= 4)
                {
                    Lldcm.LocalIP1 = Int32.Parse(SEG[0]);
                    Lldcm.LocalIP2 = Int32.Parse(SEG[1]);
                    Lldcm.LocalIP3 = Int32.Parse(SEG[2]);
                    Lldcm.LocalIP4 = Int32.Parse(SEG[3]);
                }
                // A saved port of 0 is taken as is here and makes the confirm button report that
                // no port was chosen.
                Lldcm.PortNumber = SerialPortSet.PortNumber;
                // Setting DataContext rebinds the whole window to the LAN model.
                DataContext = Lldcm;
            }

        }
        /// <summary>
        /// 鼠标按下串口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SerialNumber_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only a left click rebuilds the list, so ports attached after the window opened show
            // up when the drop-down is opened.
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                string[] ports = SerialPort.GetPortNames();
                // Assigning a new collection raises the property's change notification so the
                // bound list refreshes; SerialNumberValue is kept even if that port is no longer
                // present.
                Ldcm.SerialNumberSelection = new System.Collections.ObjectModel.ObservableCollection<string>();
                foreach (string port in ports)
                {
                    Ldcm.SerialNumberSelection.Add(port);
                }
            }
        }
        /// <summary>
        /// 波特率,rs485
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaudRate_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// 节点编号,rs485
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NodeID_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {

        }
        /// <summary>
        /// 一键查找CAN设备，RS485设备和LAN设备，并且确定按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // One handler serves three buttons, told apart by the Name given in XAML.
            System.Windows.Controls.Button button = sender as System.Windows.Controls.Button;
            switch (button.Name)
            {
                case "yesbutt":
                    switch (_deviceType)
                    {
                        // CAN has no connect step: confirm does nothing and the window stays open.
                        case HardwareTypes.NEODEVICE_CAEACT01B:
                            break;
                        case HardwareTypes.NEODEVICE_CAEACT01B_RS485:
                            // An empty string is the model's "nothing chosen" value from its
                            // constructor. Each failed check shows a message and breaks, leaving
                            // the window open.
                            if (DeviceConnectionWindow.Ldcm.SerialNumberValue == "")
                            {
                                MessageBox.Show("注意，串口没有选择");
                                break;
                            }
                            if (DeviceConnectionWindow.Ldcm.BaudRateValue == "")
                            {
                                MessageBox.Show("注意，波特率没有选择");
                                break;
                            }
                            // 0 counts as no node chosen, although the setter accepts it.
                            if (DeviceConnectionWindow.Ldcm.NodeIDValue == 0)
                            {
                                MessageBox.Show("注意，节点没有选择");
                                break;
                            }
                            // Closes any port left open on the shared static ccr by an earlier
                            // confirm before opening again.
                            ccr.ClosePortDevice();
                            // A return of 1 means the port opened; any other value shows a message
                            // and keeps the window open.
                            if (ccr.OpenNeoDevice(Ldcm.SerialNumberValue, Ldcm.BaudRateValue) == 1)
                            {
                                // The address check is tried twice. Only when both attempts return
                                // something other than 1 is the port closed and the user told; a
                                // failure followed by a success carries on as normal.
                                if (ccr.VerificationSlaveResponseAddress(Ldcm.NodeIDValue) != 1)
                                {
                                    if (ccr.VerificationSlaveResponseAddress(Ldcm.NodeIDValue) != 1)
                                    {
                                        ccr.ClosePortDevice();
                                        MessageBox.Show("注意，无法通讯，请重新选择");
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                MessageBox.Show("注意，设备打开失败");
                                break;
                            }
                            // Copied to the static field so code outside the dialog can read the
                            // chosen node after it returns.
                            NodeIDValue = Ldcm.NodeIDValue;
                            // Only RS485 fields are set; the LAN fields of this new object keep
                            // their defaults when it replaces the file.
                            SerialPortSetting psetting = new SerialPortSetting
                            {
                                DeviceType = Ldcm.DeviceTypevalue,
                                SerialNumber = Ldcm.SerialNumberValue,
                                BaudRate = Ldcm.BaudRateValue,
                                NodeID = Ldcm.NodeIDValue,
                            };
                            XmlSerializerHelper.Save<SerialPortSetting>(psetting, AppDomain.CurrentDomain.BaseDirectory + "SerialPortSetting.xml");
                            // For a window shown with ShowDialog, this makes ShowDialog return
                            // true.
                            DialogResult = true;
                            Close();
                            break;
                        case HardwareTypes.NEODEVICE_CAEACT01B_LAN:
                            // Each failed check shows a message and breaks, leaving the window
                            // open.
                            if (DeviceConnectionWindow.Lldcm.LocalIP3 == 0 || DeviceConnectionWindow.Lldcm.LocalIP4 == 0)
                            {
                                MessageBox.Show("注意，IP没有选择");
                                break;
                            }
                            if (Lldcm.PortNumber == 0)
                            {
                                MessageBox.Show("注意，端口号没有选择");
                                break;
                            }
                            ccl.Disconnect();
                            if (ccl.createConn($"{Lldcm.LocalIP1}.{Lldcm.LocalIP2}.{Lldcm.LocalIP3}.{Lldcm.LocalIP4}", Lldcm.PortNumber.ToString()))
                            {
                                // Close does not leave this method. Execution carries on, so the
                                // settings below are saved after the window closes, and only on
                                // success, because the failure path breaks first.
                                DialogResult = true;
                                Close();
                            }
                            else
                            {
                                MessageBox.Show("注意，设备打开失败");
                                break;
                            }
                            // Only LAN fields are set; the RS485 fields of this object keep their
                            // defaults.
                            SerialPortSetting lanse = new SerialPortSetting
                            {
                                LocalIP = $"{Lldcm.LocalIP1}.{Lldcm.LocalIP2}.{Lldcm.LocalIP3}.{Lldcm.LocalIP4}",
                                PortNumber = Lldcm.PortNumber,
                                DeviceType = Lldcm.DeviceTypevalue,
                            };
                            XmlSerializerHelper.Save<SerialPortSetting>(lanse, AppDomain.CurrentDomain.BaseDirectory + "SerialPortSetting.xml");
                            break;
                    }
                    break;
                case "nobutt":
                    // Cancel returns false without closing any open port, unlike Shutdown_Click.
                    DialogResult = false;
                    Close();
                    break;
                case "OneClick":
                    // The search only fills the fields; it neither connects nor closes the window,
                    // so the user still has to confirm.
                    switch (_deviceType)
                    {
                        case HardwareTypes.NEODEVICE_CAEACT01B:
                            break;
                        case HardwareTypes.NEODEVICE_CAEACT01B_RS485:
                            string NeoSerialNumber = "";
                            string BaudRate = "";
                            int NodeID = 0;
                            // The ref overload searches for a responding device and, when it
                            // returns 1, reports its port, baud rate and node. Any other result
                            // leaves the fields as they were.
                            if (ccr.VerificationSlaveResponseAddress(ref NeoSerialNumber, ref BaudRate, ref NodeID) == 1)
                            {
                                Ldcm.SerialNumberValue = NeoSerialNumber;
                                Ldcm.BaudRateValue = BaudRate;
                                Ldcm.NodeIDValue = NodeID;
                            }
                            break;
                        case HardwareTypes.NEODEVICE_CAEACT01B_LAN:
                            string HostsIP = "";
                            string PortNumber = "";
                            if (ccl.FindCorrectIPAddress(ref HostsIP, ref PortNumber))
                            {
                                // Parsed as in the constructor: with fewer than four parts the
                                // octets stay as they are, and the setters drop out-of-range
                                // parts.
                                var SEG = HostsIP.Split('.');
                                if (SEG.Count() >= 4)
                                {
                                    Lldcm.LocalIP1 = Int32.Parse(SEG[0]);
                                    Lldcm.LocalIP2 = Int32.Parse(SEG[1]);
                                    Lldcm.LocalIP3 = Int32.Parse(SEG[2]);
                                    Lldcm.LocalIP4 = Int32.Parse(SEG[3]);
                                }
                                Lldcm.PortNumber = Int32.Parse(PortNumber);
                            }
                            break;
                    }
                    break;
            }
        }
        /// <summary>
        /// 拖动窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DragWindow(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove moves the window while the left mouse button is held down.
            DragMove();
        }
        /// <summary>
        /// 最小化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Min_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }
        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Shutdown_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Only the RS485 port is closed. The UI thread then blocks for 100 ms before the
            // dialog returns false.
            ccr.ClosePortDevice();
            System.Threading.Thread.Sleep(100);
            DialogResult = false;
            Close();
        }
        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// 节点编号,rs485
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NodeID_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                System.Windows.Controls.TextBox text = sender as System.Windows.Controls.TextBox;
                // The text is parsed and range-checked. A number outside 0–255 is ignored with no
                // message, while non-numeric text throws and reaches the catch. E.g. "300" changes
                // nothing silently, but "abc" shows the message.
                if (0 <= Int32.Parse(text.Text) && Int32.Parse(text.Text) <= 255)
                {
                    Ldcm.NodeIDValue = Int32.Parse(text.Text);
                }
            }
            catch
            {
                MessageBox.Show("输入字符串格式不正确，请输入[0-255]范围");
            }
        }

        /// <summary>
        /// LocalIP3，LAN
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LocalIP3_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                System.Windows.Controls.TextBox text = sender as System.Windows.Controls.TextBox;
                // Same pattern with 1–255, matching the LocalIP3 setter.
                if (1 <= Int32.Parse(text.Text) && Int32.Parse(text.Text) <= 255)
                {
                    Lldcm.LocalIP3 = Int32.Parse(text.Text);
                }
            }
            catch
            {
                MessageBox.Show("输入字符串格式不正确，请输入[1-255]范围");
            }
        }
        /// <summary>
        /// LocalIP4，LAN
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LocalIP4_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                System.Windows.Controls.TextBox text = sender as System.Windows.Controls.TextBox;
                // Same pattern with 2–254, matching the LocalIP4 setter.
                if (2 <= Int32.Parse(text.Text) && Int32.Parse(text.Text) <= 254)
                {
                    Lldcm.LocalIP4 = Int32.Parse(text.Text);
                }
            }
            catch
            {
                MessageBox.Show("输入字符串格式不正确，请输入[2-254]范围");
            }
        }
        /// <summary>
        /// 端口号，LAN
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PortNumber_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                System.Windows.Controls.TextBox text = sender as System.Windows.Controls.TextBox;
                // Accepts 1–65535, while the model setter also takes 0, for example from a saved
                // file.
                if (1 <= Int32.Parse(text.Text) && Int32.Parse(text.Text) <= 65535)
                {
                    Lldcm.PortNumber = Int32.Parse(text.Text);
                }
            }
            catch
            {
                MessageBox.Show("输入字符串格式不正确，请输入[1-65535]范围");
            }
        }
        /// <summary>
        /// ComboBox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBox_Selected(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Runs when the device-type combo box changes. It sets _deviceType, enables or
            // disables controls, and for RS485 and Ethernet reloads the saved settings into the
            // matching model and swaps the visible panel and DataContext.
            System.Windows.Controls.ComboBox combo = sender as System.Windows.Controls.ComboBox;
            // The cases must match the strings in DeviceTypeitem exactly; any other value does
            // nothing.
            switch (combo.SelectedValue.ToString())
            {
                case "转CAN":
                    // CAN disables the RS485-only controls and keeps whichever panel and
                    // DataContext were already showing.
                    BaudRate.IsEnabled = false;
                    NodeID.IsEnabled = false;
                    _deviceType = HardwareTypes.NEODEVICE_CAEACT01B;
                    Ldcm.DeviceTypevalue = "转CAN";
                    break;
                case "转RS485":
                    // Re-enables the controls that the CAN case disables.
                    BaudRate.IsEnabled = true;
                    NodeID.IsEnabled = true;
                    _deviceType = HardwareTypes.NEODEVICE_CAEACT01B_RS485;
                    Ldcm.DeviceTypevalue = "转RS485";
                    // Reloading from the file overwrites the model with the saved values,
                    // discarding edits made since the window opened.
                    XmlSerializerHelper.Load(out SerialPortSet, AppDomain.CurrentDomain.BaseDirectory + "SerialPortSetting.xml");
                    RS485Inter.Visibility = Visibility.Visible;
                    LANInter.Visibility = Visibility.Hidden;
                    Ldcm.SerialNumberValue = SerialPortSet.SerialNumber;
                    Ldcm.BaudRateValue = SerialPortSet.BaudRate;
                    Ldcm.NodeIDValue = SerialPortSet.NodeID;
                    DataContext = Ldcm;
                    break;
                case "转以太网":
                    _deviceType = HardwareTypes.NEODEVICE_CAEACT01B_LAN;
                    Lldcm.DeviceTypevalue = "转以太网";
                    XmlSerializerHelper.Load(out SerialPortSet, AppDomain.CurrentDomain.BaseDirectory + "SerialPortSetting.xml");
                    LANInter.Visibility = Visibility.Visible;
                    RS485Inter.Visibility = Visibility.Hidden;
                    // Skips parsing when no LAN address was saved, for example after an RS485
                    // save.
                    if (SerialPortSet.LocalIP != null)
                    {
                        var SEG = SerialPortSet.LocalIP.Split('.');
                        if (SEG.Count() >= 4)
                        {
                            Lldcm.LocalIP1 = Int32.Parse(SEG[0]);
                            Lldcm.LocalIP2 = Int32.Parse(SEG[1]);
                            Lldcm.LocalIP3 = Int32.Parse(SEG[2]);
                            Lldcm.LocalIP4 = Int32.Parse(SEG[3]);
                        }
                    }
                    // A port of 0, as left by an RS485 save, falls back to 502.
                    Lldcm.PortNumber = SerialPortSet.PortNumber == 0 ? 502 : SerialPortSet.PortNumber;
                    DataContext = Lldcm;
                    break;
            }
        }
    }
}
