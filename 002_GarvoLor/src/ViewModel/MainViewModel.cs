using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using ObneVan;

namespace GarvoLor.ViewModel
{
    /// <summary>
    /// The main window's model: the devices found and the current one.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        private IEnumerable<AisleModel> _aisleList;

        public MainViewModel()
        {
            RefreshDeviceCommand = new RelayCommand(() =>
            {
                NeoDeviceManager.instance.RefreshDevice();
                RaisePropertyChanged("CurDevice");
                AisleList = CurDevice?.AisleList;
            });
        }

        public ObservableCollection<FendarenNeoDevice> Devices
        {
            get { return NeoDeviceManager.instance.NeoDeviceCol; }
        }

        public FendarenNeoDevice CurDevice
        {
            get { return NeoDeviceManager.instance.CurDevice; }
        }

        /// <summary>
        /// Searches the devices again; the first found becomes current.
        /// </summary>
        public ICommand RefreshDeviceCommand { get; private set; }

        /// <summary>
        /// The channels of the current device.
        /// </summary>
        public IEnumerable<AisleModel> AisleList
        {
            get { return _aisleList; }
            set { _aisleList = value; RaisePropertyChanged("AisleList"); }
        }
    }
}
