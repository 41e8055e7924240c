/*
 * Holds one frame row of a multi-frame send list: arbitration id, length, eight data bytes plus an
 * extra byte array, delay, repeat count, network, CAN FD and LIN flags, and the visibility of the
 * row's add and remove buttons. Every setter stores its value and then calls NotifyPropertyChanged
 * with the property's own name, so bound cells refresh one property at a time. Datas is computed
 * on each read from Dlc and B0..B7, and none of the setters shown here notify the name "Datas".
 */
using System.Collections.ObjectModel;

using FendarenCommon;
using ObneVan;
using EnumDefine = ObneVan.EnumDefine;

namespace RenbeMex
{
    /// <summary>
    /// One row of the multi-frame list; every setter raises a change notification so the bound row
    /// refreshes.
    /// </summary>
    public class MessageInfo : PropertyChangeBase
    {
        /// <summary>
        /// Each assignment goes through its setter, so each one also raises a notification.
        /// IsLinSlaver, IsCANFD, FdSwitch, AddEnable and CutEnable are not set here and keep their
        /// field defaults.
        /// </summary>
        public MessageInfo()
        {
            // Defaults for a new row: 8 data bytes, one send, then a 100 ms delay on HSCAN.
            Dlc=8;
            ArbId = 0x0888;
            DelayTime = 100;
            Count = 1;
            IsnotSend = false;
            index = 0;
            PeriodButtonFlag = false;
            IsLinFrame = false;
            IsLinEnable = false;
            Net = EnumDefine.eNetWorkID.NETID_HSCAN;
        }

        private bool _isNotSend;
        public bool IsnotSend
        {
            get { return _isNotSend; }
            set { _isNotSend = value; NotifyPropertyChanged("IsnotSend"); }
        }

        private bool _isCANFD;
        public bool IsCANFD
        {
            get { return _isCANFD; }
            set { _isCANFD = value; NotifyPropertyChanged("IsCANFD"); }
        }

        /// <summary>
        /// This is the only flag whose field starts as true. A new row therefore has FdSwitch on
        /// while IsCANFD is off.
        /// </summary>
        private bool _fdswitch = true;
        public bool FdSwitch
        {
            get { return _fdswitch; }
            set { _fdswitch = value; NotifyPropertyChanged("FdSwitch"); }
        }

        private int _arbId;
        public int ArbId
        {
            get { return _arbId; }
            set { _arbId = value; NotifyPropertyChanged("ArbId"); }
        }

        private byte _dlc;
        public byte Dlc
        {
            get { return _dlc; }
            set { _dlc = value; NotifyPropertyChanged("Dlc"); }
        }

        private byte _b0;
        public byte B0
        {
            get { return _b0; }
            set { _b0 = value; NotifyPropertyChanged("B0"); }
        }

        private byte _b1;
        public byte B1
        {
            get { return _b1; }
            set { _b1 = value; NotifyPropertyChanged("B1"); }
        }

        private byte _b2;
        public byte B2
        {
            get { return _b2; }
            set { _b2 = value; NotifyPropertyChanged("B2"); }
        }

        private byte _b3;
        public byte B3
        {
            get { return _b3; }
            set { _b3 = value; NotifyPropertyChanged("B3"); }
        }

        private byte _b4;
        public byte B4
        {
            get { return _b4; }
            set { _b4 = value; NotifyPropertyChanged("B4"); }
        }

        private byte _b5;
        public byte B5
        {
            get { return _b5; }
            set { _b5 = value; NotifyPropertyChanged("B5"); }
        }

        private byte _b6;
        public byte B6
        {
            get { return _b6; }
            set { _b6 = value; NotifyPropertyChanged("B6"); }
        }

        private byte _b7;
        public byte B7
        {
            get { return _b7; }
            set { _b7 = value; NotifyPropertyChanged("B7"); }
        }

        /// <summary>
        /// This array stays null until it is assigned. Datas never reads it, so bytes past B7 do
        /// not appear in the text.
        /// </summary>
        private byte[] _moreByte;
        public byte[] MoreByte
        {
            get { return _moreByte; }
            set { _moreByte = value; NotifyPropertyChanged("MoreByte"); }
        }

        /// <summary>
        /// Space-separated hex of the first Dlc bytes of B0..B7, for example Dlc 3 gives "01 02 03
        /// ". With Dlc 8 or more all eight are shown without the trailing space, and MoreByte is
        /// never shown.
        /// </summary>
        public string Datas
        {
            get
            {
                // With Dlc 0 no branch runs and the result is an empty string. The checks are
                // independent of each other, so Dlc 5 appends B0..B4 and gives "01 02 03 04 05 ".
                string str = "";
                if (Dlc >= 1)
                    str+= B0.ToString("X2")+" ";
                if (Dlc >= 2)
                    str += B1.ToString("X2") + " ";
                if (Dlc >= 3)
                    str += B2.ToString("X2") + " ";
                if (Dlc >= 4)
                    str += B3.ToString("X2") + " ";
                if (Dlc >= 5)
                    str += B4.ToString("X2") + " ";
                if (Dlc >= 6)
                    str += B5.ToString("X2") + " ";
                if (Dlc >= 7)
                    str += B6.ToString("X2") + " ";
                // Only B7 has no separator after it. Dlc 7 gives 21 characters ending in a space,
                // while Dlc 8 gives 23 characters, for example "01 02 03 04 05 06 07 08".
                if (Dlc >= 8)
                    str+=  B7.ToString("X2");

                return str;
            }
        }

        /// <summary>
        /// The initializer and the constructor both give 100, so a row starts at 100 whichever one
        /// is read.
        /// </summary>
        private int _delayTime = 100;
        public int DelayTime
        {
            get { return _delayTime; }
            set { _delayTime = value; NotifyPropertyChanged("DelayTime"); }
        }

        /// <summary>
        /// The initializer and the constructor both give 1.
        /// </summary>
        private int _count = 1;
        public int Count
        {
            get { return _count; }
            set { _count = value; NotifyPropertyChanged("Count"); }
        }

        /// <summary>
        /// The constructor sets this to 0. It is never derived from the row's position in any
        /// collection.
        /// </summary>
        private int _index;
        /// <summary>
        /// Tracks the list the row belongs to.
        /// </summary>
        public int index//记录所处列表
        {
            get { return _index; }
            set { _index = value; NotifyPropertyChanged("index"); }
        }

        private bool _periodButtonFlag;
        /// <summary>
        /// Starts as false from the constructor.
        /// </summary>
        public bool PeriodButtonFlag//发送周期button indexChange
        {
            get { return _periodButtonFlag; }
            set { _periodButtonFlag = value; NotifyPropertyChanged("PeriodButtonFlag"); }
        }
        /// <summary>
        /// This field is not set by the constructor, so it starts as Visibility.Visible, which is
        /// the enum's zero value. The same holds for CutEnable below.
        /// </summary>
        private System.Windows.Visibility _addEnable;
        public System.Windows.Visibility AddEnable
        {
            get { return _addEnable; }
            set { _addEnable = value; NotifyPropertyChanged("AddEnable"); }
        }
        private System.Windows.Visibility _cutEnable;
        public System.Windows.Visibility CutEnable
        {
            get { return _cutEnable; }
            set { _cutEnable = value; NotifyPropertyChanged("CutEnable"); }
        }

        bool _isLinFrame;
        public bool IsLinFrame
        {
            get
            {
                return _isLinFrame;
            }

            set
            {
                _isLinFrame = value;
                NotifyPropertyChanged("IsLinFrame");
            }
        }


        bool _isLinEnable;
        public bool IsLinEnable
        {
            get
            {
                return _isLinEnable;
            }

            set
            {
                _isLinEnable = value;
                NotifyPropertyChanged("IsLinEnable");
            }
        }


        /// <summary>
        /// Not assigned in the constructor, so it starts as false.
        /// </summary>
        bool _isLinSlaver;
        public bool IsLinSlaver
        {
            get
            {
                return _isLinSlaver;
            }

            set
            {
                _isLinSlaver = value;
                NotifyPropertyChanged("IsLinSlaver");
            }
        }

        /// <summary>
        /// The initializer and the constructor both select NETID_HSCAN.
        /// </summary>
        private EnumDefine.eNetWorkID _net = EnumDefine.eNetWorkID.NETID_HSCAN;

        public EnumDefine.eNetWorkID Net
        {
            get { return _net; }
            set
            {
                _net = value;
                NotifyPropertyChanged("Net");
            }
        }

        /// <summary>
        /// Each row has its own list by default; MultiFrameTx replaces it with the shared list of
        /// the control.
        /// </summary>
        ObservableCollection<EnumDefine.eNetWorkID> _enabledNetList = new ObservableCollection<EnumDefine.eNetWorkID>();
        /// <summary>
        /// The setter replaces the reference, not the contents. Rows given the same collection
        /// share it, so adding or removing an item changes the choices of every one of those rows.
        /// Those item changes reach bindings through the collection's own change events and do not
        /// raise "EnabledNetList".
        /// </summary>
        public ObservableCollection<EnumDefine.eNetWorkID> EnabledNetList
        {
            get { return _enabledNetList; }

            set
            {
                _enabledNetList = value;
                NotifyPropertyChanged("EnabledNetList");
            }
        }


    }
}
