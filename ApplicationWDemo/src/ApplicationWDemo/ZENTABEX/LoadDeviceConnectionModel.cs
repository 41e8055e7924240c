/*
 * Two MVVM Light view models back the connection dialog: one for a serial RS485 link (port, baud
 * rate, node) and one for an Ethernet link (four address octets and a port). Each property setter
 * raises a change notification named after the property so bound controls update. The numeric
 * setters enforce ranges by keeping the old value and raising nothing on out-of-range input. Each
 * model carries its own copy of the three device-type choices, so whichever model is the
 * DataContext feeds the same combo box.
 */
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;
using System.IO.Ports;

namespace ApplicationWDemo.ZENTABEX
{
    /// <summary>
    /// Fields for the RS485 path; the window holds one static instance, so this constructor runs
    /// once per process.
    /// </summary>
    public class LoadRS485DeviceConnectionModel : ViewModelBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public LoadRS485DeviceConnectionModel()
        {
            // Ports are listed once, when the model is built; the window rebuilds this list on
            // each left click of the port box.
            string[] ports = SerialPort.GetPortNames();
            SerialNumberSelection = new ObservableCollection<string>();

            foreach (string port in ports)
            {
                SerialNumberSelection.Add(port);
            }
            // An empty string is the "none chosen" marker that the confirm button checks for.
            SerialNumberValue = "";

            // Rates are kept as strings and handed to the device open call as strings.
            BaudRateSelection = new ObservableCollection<string>()
            {
                 "115200","57600","43000", "38400",
                 "19200", "9600", "4800",
                 "2400", "1200"
                };
            BaudRateValue = "";
        }

        #region
        private ObservableCollection<string> _SerialNumberSelection;
        /// <summary>
        /// 串口选择，设备枚举
        /// </summary>
        public ObservableCollection<string> SerialNumberSelection
        {
            get
            {
                return _SerialNumberSelection;
            }
            set
            {
                _SerialNumberSelection = value;
                // The name passed must match the property name, or bindings will not refresh.
                RaisePropertyChanged("SerialNumberSelection");
            }
        }

        private string _SerialNumberValue;
        /// <summary>
        /// 串口选择，选择相应的值
        /// </summary>
        public string SerialNumberValue
        {
            get
            {
                return _SerialNumberValue;
            }
            set
            {
                _SerialNumberValue = value;
                RaisePropertyChanged("SerialNumberValue");
            }
        }
        #endregion

        #region
        private ObservableCollection<string> _BaudRateSelection;
        /// <summary>
        /// 波特率设备枚举
        /// </summary>
        public ObservableCollection<string> BaudRateSelection
        {
            get
            {
                return _BaudRateSelection;
            }
            set
            {
                _BaudRateSelection = value;
                RaisePropertyChanged("BaudRateSelection");
            }
        }

        private string _BaudRateValue;
        /// <summary>
        /// 波特率设备选择值
        /// </summary>
        public string BaudRateValue
        {
            get
            {
                return _BaudRateValue;
            }
            set
            {
                _BaudRateValue = value;
                RaisePropertyChanged("BaudRateValue");
            }
        }

        private int _NodeIDValue;

        /// <summary>
        /// 节点值
        /// </summary>
        public int NodeIDValue
        {
            get
            {
                return _NodeIDValue;
            }
            set
            {
                // Out-of-range values are dropped without notification: setting 300 leaves the
                // previous node in place and bound controls are not told.
                if (0 <= value && value <= 255)
                {
                    _NodeIDValue = value;
                    RaisePropertyChanged("NodeIDValue");
                }
            }
        }
        #endregion

        #region
        /// <summary>
        /// These exact strings are what the window's combo-box handler switches on, and 转以太网 is
        /// also the value saved to select the LAN path on startup.
        /// </summary>
        private ObservableCollection<string> _DeviceTypeitem = new ObservableCollection<string>()
            {
                 "转CAN","转RS485","转以太网"
            };
        /// <summary>
        /// 设备类型
        /// </summary>
        public ObservableCollection<string> DeviceTypeitem
        {
            get
            {
                return _DeviceTypeitem;
            }
            set
            {
                _DeviceTypeitem = value;
                RaisePropertyChanged("DeviceTypeitem");
            }
        }

        private string _DeviceTypevalue;

        /// <summary>
        /// 设备选择
        /// </summary>
        public string DeviceTypevalue
        {
            get
            {
                return _DeviceTypevalue;
            }
            set
            {
                // The window writes 转RS485 or 转CAN here, and the RS485 confirm saves it as the
                // device type.
                _DeviceTypevalue = value;
                RaisePropertyChanged("DeviceTypevalue");
            }
        }
        #endregion
    }

    public class LoadLANDeviceConnectionModel : ViewModelBase
    {
        public LoadLANDeviceConnectionModel()
        {
            LocalIP1 = 192;
            LocalIP2 = 168;
            LocalIP3 = 10;
            LocalIP4 = 30;
            PortNumber = 502;
        }

        #region
        private int _localIP1;
        public int LocalIP1
        {
            get
            {
                return _localIP1;
            }
            set
            {
                // The first, second and fourth octets accept only 2–254; e.g. 1 or 255 leave the
                // old value and raise no notification.
                if (2 <= value && value <= 254)
                {
                    _localIP1 = value;
                    RaisePropertyChanged("LocalIP1");
                }
            }
        }

        private int _localIP2;
        public int LocalIP2
        {
            get
            {
                return _localIP2;
            }
            set
            {
                if (2 <= value && value <= 254)
                {
                    _localIP2 = value;
                    RaisePropertyChanged("LocalIP2");
                }
            }
        }

        private int _localIP3;
        public int LocalIP3
        {
            get
            {
                return _localIP3;
            }
            set
            {
                // The third octet alone allows 1 and 255.
                if (1 <= value && value <= 255)
                {
                    _localIP3 = value;
                    RaisePropertyChanged("LocalIP3");
                }
            }
        }

        private int _localIP4;
        public int LocalIP4
        {
            get
            {
                return _localIP4;
            }
            set
            {
                if (2 <= value && value <= 254)
                {
                    _localIP4 = value;
                    RaisePropertyChanged("LocalIP4");
                }
            }
        }

        private int _PortNumber;
        public int PortNumber
        {
            get
            {
                return _PortNumber;
            }
            set
            {
                // The port allows 0, which the window treats as no port chosen.
                if (0 <= value && value <= 65535)
                {
                    _PortNumber = value;
                    RaisePropertyChanged("PortNumber");
                }
            }
        }
        #endregion

        #region
        /// <summary>
        /// This list is separate from the RS485 model's, so a change to one is not seen by the
        /// other.
        /// </summary>
        private ObservableCollection<string> _DeviceTypeitem = new ObservableCollection<string>()
            {
                 "转CAN","转RS485","转以太网"
            };
        /// <summary>
        /// 设备类型
        /// </summary>
        public ObservableCollection<string> DeviceTypeitem
        {
            get
            {
                return _DeviceTypeitem;
            }
            set
            {
                _DeviceTypeitem = value;
                RaisePropertyChanged("DeviceTypeitem");
            }
        }

        private string _DeviceTypevalue;

        /// <summary>
        /// 设备选择
        /// </summary>
        public string DeviceTypevalue
        {
            get
            {
                return _DeviceTypevalue;
            }
            set
            {
                // The LAN confirm saves this value as the device type, which is what sends the
                // next opening of the window to the LAN panel.
                _DeviceTypevalue = value;
                RaisePropertyChanged("DeviceTypevalue");
            }
        }
        #endregion
    }
}
