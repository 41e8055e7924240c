/*
 * View model holding a list of host plant names and a separately chosen value, raising MvvmLight
 * change notifications so bound WPF controls refresh when either is replaced. The constructor
 * starts the list empty rather than null.
 */
using System;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;

namespace WpfControls.Themes
{
    public class ConfigWinModel : ViewModelBase
    {
        private ObservableCollection<string> _LiHostPlantName;
        public ObservableCollection<string> LiHostPlantName
        {
            get { return _LiHostPlantName; }
            set
            {
                // Notifies only when a different collection instance is assigned; adds and removes
                // inside the collection are reported by ObservableCollection itself.
                if (_LiHostPlantName != value)
                {
                    _LiHostPlantName = value;
                    this.RaisePropertyChanged("LiHostPlantName");
                }
            }
        }

        private Object _LiHostPlantNameValue;
        public Object LiHostPlantNameValue
        {
            get { return _LiHostPlantNameValue; }
            set
            {
                // Unlike the list, this setter notifies on every assignment, even of the same
                // value.
                _LiHostPlantNameValue = value;
                this.RaisePropertyChanged("LiHostPlantNameValue");
            }
        }

        public ConfigWinModel()
        {
            LiHostPlantName = new ObservableCollection<string> ();
        }
    }
}
