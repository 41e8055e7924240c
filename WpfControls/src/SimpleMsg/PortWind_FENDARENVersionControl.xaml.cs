/*
 * Shows the type name, hardware version and firmware version of a FendarenNeoDevice, and updates
 * its firmware from a .bin file for some device types. The constructor stores the device and asks
 * it for its version. It then raises PropertyChanged so that the read-only bound properties read
 * curDevice again, and each falls back to "-" when there is no device. Update_Click checks the
 * first 0x28 bytes of the chosen file against a prefix that depends on the device type. For type 2
 * it also checks fixed bytes of the rest of the file. The remaining bytes go to fendarenLoadBin,
 * and the result is shown in a message box.
 */
using WelreTia;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace WpfControls.SimpleMsg
{
    /// <summary>
    /// PortWind_FENDARENVersionControl.xaml 的交互逻辑
    /// </summary>
    public partial class PortWind_FENDARENVersionControl : UserControl, INotifyPropertyChanged
    {
		public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Bindings on this control react to this call because the constructor sets DataContext to
        /// the control itself.
        /// </summary>
        public void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

		public string DeviceTypeName
		{
			get
			{
				if (curDevice != null)
				{
					return curDevice.DeviceTypeName;
				}
				else
				{
					return "-";
				}
			}
		}
		public string HardVersion {
			get
			{
				if (curDevice != null)
				{
					return curDevice.DeviceHardVersion;
				}
				else
				{
					return "-";
				}
			}
		}
		public string FirmwareVersion
		{
			get
			{
				if (curDevice != null)
				{
					return curDevice.DeviceFirmwareVersion;
				}
				else
				{
					return "-";
				}
			}
		}
		/// <summary>
		/// The types that give Visible are the same ones Update_Click accepts: 2, 1024 and 2048.
		/// Nothing raises a change for this property except the constructor.
		/// </summary>
		public Visibility UpdateVisibility
		{
			get
			{
				if (curDevice != null)
				{
					if(curDevice.DeviceInfo.DeviceType == 2||
						curDevice.DeviceInfo.DeviceType == 1024|| 
						curDevice.DeviceInfo.DeviceType == 2048)
					{
						return Visibility.Visible;
					}
				}
				return Visibility.Hidden;
			}
		}

		/// <summary>
		/// The getters read this field every time they run, but assigning it raises no
		/// notification. After replacing it, call Ask4Version and notify UpdateVisibility, or the
		/// display keeps the old values.
		/// </summary>
		public FendarenNeoDevice curDevice;
        public PortWind_FENDARENVersionControl(FendarenNeoDevice cd)
        {
            InitializeComponent();
            DataContext = this;
			curDevice = cd;

			//获取当前设备信息
			Ask4Version();
			// Ask4Version notifies only the three text properties, so visibility is raised here on
			// its own.
			NotifyPropertyChanged("UpdateVisibility");
        }

		/// <summary>
		/// With a null device this does nothing, and the display keeps showing "-".
		/// </summary>
		public void Ask4Version()
		{
			if (curDevice != null)
			{
				curDevice.AskDeviceVersion();
				NotifyPropertyChanged("DeviceTypeName");
				NotifyPropertyChanged("HardVersion");
				NotifyPropertyChanged("FirmwareVersion");
			}
		}

		private void Update_Click(object sender, RoutedEventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();

			if (openFileDialog.ShowDialog() == true)
			{
				// The check is case-sensitive, so a file named x.BIN is ignored without any
				// message.
				if (openFileDialog.SafeFileName.EndsWith(".bin"))//打开的文件后缀不匹配，不选中

				{
					//1-获取硬件和固件要比较的内容信息
					var haearLen = 0x28;//从bin中获取的，固件信息就是这么长的
					var strFileName = openFileDialog.FileName;
					StreamReader LocalStr = new StreamReader(strFileName);

					BinaryReader m_LocalBuf = new BinaryReader(LocalStr.BaseStream);
					// After this read the reader sits just past the header. A file shorter than
					// 0x28 bytes gives a shorter array.
					byte[] getBinHeader = m_LocalBuf.ReadBytes(haearLen);
					// The header is decoded with Encoding.Default and tested with StartsWith. Type
					// 2 picks its prefix from DeviceTypeName, and type 2048 uses the HardVersion
					// text as the prefix. Any other type stops here.
					switch (curDevice.DeviceInfo.DeviceType)
					{
						case 2:
							// A type 2 device whose name matches neither string skips the header
							// check and goes on to the data check.
							if (DeviceTypeName == "CAEAVC01")
							{
								if (Encoding.Default.GetString(getBinHeader, 0, getBinHeader.Length).StartsWith("CAEAVC01-") == false)
								{
									MessageBox.Show("请选择VC01的固件！");
									return;
								}
							}
							else if (DeviceTypeName == "CAEAVC02")
							{
								if (Encoding.Default.GetString(getBinHeader, 0, getBinHeader.Length).StartsWith("CAEAVC02-") == false)
								{
									MessageBox.Show("请选择VC02的固件！");
									return;
								}
							}
							break;
						case 1024:
							if (Encoding.Default.GetString(getBinHeader, 0, getBinHeader.Length).StartsWith("CAEAVC02A-") == false)
							{
								MessageBox.Show("请选择VC02A的固件！");
								return;
							}
							break;
						case 2048:
							if (Encoding.Default.GetString(getBinHeader, 0, getBinHeader.Length).StartsWith(HardVersion) == false)
							{
								MessageBox.Show("选择的固件与硬件不匹配！");
								return;
							}
							break;
						default:
							MessageBox.Show("无法升级的硬件");
							return;
					}

					//2-获取bin数据，检测数据是否匹配
					byte[] binarr = m_LocalBuf.ReadBytes((int)LocalStr.BaseStream.Length);

					switch (curDevice.DeviceInfo.DeviceType)
					{
						case 2:
							// The indices count from the end of the header, not from the start of
							// the file. Each byte becomes two uppercase hex digits, so the six
							// bytes must all be 0x08 to produce "080808080808".
							if (binarr[6].ToString("X2") + binarr[7].ToString("X2") + binarr[10].ToString("X2")
								+ binarr[11].ToString("X2") + binarr[14].ToString("X2") + binarr[15].ToString("X2") != "080808080808")
							{
								MessageBox.Show("请选择正确格式的文件！");
								return;
							}
							//3-开始更新
							bool bo = curDevice.fendarenIsSendLeadCommand();
							if (curDevice.fendarenLoadBin(binarr, bo))
							{
								MessageBox.Show("更新完成，请刷新设备重启");
							}
							else
							{
								MessageBox.Show("更新失败，已恢复成原版本");
							}
							break;
						case 1024:
							if (curDevice.fendarenLoadBin(binarr, true))
							{
								MessageBox.Show("更新完成，请刷新设备重启");
							}
							else
							{
								MessageBox.Show("更新失败，已恢复成原版本");
							}
							break;
						case 2048:
							if (curDevice.fendarenLoadBin(binarr, true))
							{
								MessageBox.Show("更新完成，请刷新设备重启");
							}
							else
							{
								MessageBox.Show("更新失败，已恢复成原版本");
							}
							break;
						default:
							MessageBox.Show("无法升级的硬件");
							return;
					}
				}
			}
		}
	}
}
