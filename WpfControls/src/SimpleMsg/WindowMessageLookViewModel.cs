/*
 * Shared view model for the message viewer window, exposed as the static instance Wmlvm. It holds
 * the open devices as "type:name" strings for the combo box, the selected value, the chosen device
 * in _cd and the message collection on display. The device list stays empty until InitEnumCd fills
 * it; the window's selection handler then sets _cd and StartMsgItems.
 */
using WelreTia;
using WelreTia.EnumDefine;
using WelreTia.StructDefine;
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;

namespace WpfControls.SimpleMsg
{
    internal class WindowMessageLookViewModel : ViewModelBase
    {
        /// <summary>
        /// This instance is created at type initialisation, and the window uses it as its
        /// DataContext.
        /// </summary>
        public static readonly WindowMessageLookViewModel Wmlvm = new WindowMessageLookViewModel();
        public CurdDevice _cd;
        /// <summary>
        /// 界面集合类
        /// </summary>
        private ObservableCollection<MessageDetail> _StartMsgItems;
        private ObservableCollection<string> _EnumCdNamesItem;
        private object _EnumCdNameValue;

        public WindowMessageLookViewModel()
        {
            this.EnumCdNamesItem = new ObservableCollection<string>();
            this.StartMsgItems = new ObservableCollection<MessageDetail>();
        }
        /// <summary>
        /// CDdevice类自己当前的MesaageDetail对象集合
        /// </summary>
        public ObservableCollection<MessageDetail> StartMsgItems
        {
            get { return _StartMsgItems; }
            set
            {
                // Assigning a new collection reference, rather than changing its contents, is what
                // moves the bound list to another device.
                _StartMsgItems = value;
                RaisePropertyChanged("StartMsgItems");
            }
        }
        /// <summary>
        /// 懒加载实例类集合
        /// </summary>
        public ObservableCollection<string> EnumCdNamesItem
        {
            get { return _EnumCdNamesItem; }
            set
            {
                _EnumCdNamesItem = value;
                RaisePropertyChanged("EnumCdNamesItem");
            }
        }
        /// <summary>
        /// 懒加载实例类当前选中值
        /// </summary>
        public object EnumCdNameValue
        {
            get { return _EnumCdNameValue; }
            set
            {
                _EnumCdNameValue = value;
                RaisePropertyChanged("EnumCdNameValue");
            }
        }
        /// <summary>
        /// 初始化懒加载实例类       
        /// </summary>
        public void InitEnumCd()
        {
            // Clearing first stops repeated calls from duplicating entries. Only devices with
            // OpenFlag true are listed, and the enum cast produces the type name that the window's
            // lookup compares against.
            EnumCdNamesItem.Clear();
            foreach (var CuD in FireConfigMode.instance.CuDevi)
            {
                if (CuD.CurDevice.OpenFlag == true)
                {
                    EnumCdNamesItem.Add(string.Format("{0}:{1}",
                 (HardwareTypes)CuD.CurDevice.DeviceInfo.DeviceType,
                 CuD.CurDevice.DeviceString));
                }
            }       
        }        
    }
}
