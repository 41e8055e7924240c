/*
 * A bindable pair of a display string and a network identifier. It derives from MVVM Light's
 * ViewModelBase, so each setter raises a change notification. The constructor sets the fields
 * directly and raises nothing.
 */
using ObneVan;
using EnumDefine = ObneVan.EnumDefine;
using GalaSoft.MvvmLight;

namespace GarvoLor.Windows
{
    public class Nexworkcontent : ViewModelBase
    {
        private EnumDefine.eNetWorkID _NWid;
        private string _value;

        public Nexworkcontent(string v, EnumDefine.eNetWorkID nwid)
        {
            _value = v;
            _NWid = nwid;
        }

        public EnumDefine.eNetWorkID NWid
        {
            get { return _NWid; }
            set { _NWid = value; RaisePropertyChanged("NWid"); }
        }
        public string value
        {
            get { return _value; }
            // The raised name must match the lowercase property name exactly, or bindings to it
            // will not update.
            set { _value = value; RaisePropertyChanged("value"); }
        }

    }

}
