/*
 * Holds four editable settings for data binding. Each setter stores the value and then raises
 * PropertyChanged with the property's name, so that bound controls refresh.
 */
using GalaSoft.MvvmLight;

namespace WpfControls.SimpleMsg
{
    public class ConfigWinModel : ViewModelBase
    {
        private bool _DPSKey_ ;
        private string _UnlockKey_;
        private bool _IsFillMsg_;
        private string _FillByte_;
        public bool DPSKey_
        {
            get { return _DPSKey_; }
            // The string passed to RaisePropertyChanged must match the property name exactly, or
            // bindings to it will not update.
            set { _DPSKey_ = value; RaisePropertyChanged("DPSKey_"); }
        }
        public string UnlockKey_
        {
            get { return _UnlockKey_; }
            set { _UnlockKey_ = value; RaisePropertyChanged("UnlockKey_"); }
        }
        public bool IsFillMsg_
        {
            get { return _IsFillMsg_; }
            set { _IsFillMsg_ = value; RaisePropertyChanged("IsFillMsg_"); }
        }
        public string FillByte_
        {
            get { return _FillByte_; }
            set { _FillByte_ = value; RaisePropertyChanged("FillByte_"); }
        }

    }
}
