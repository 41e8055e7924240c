/*
 * Holds filter state for MVVM binding: an index starting at 1 that notifies bound views when set,
 * and two ID strings starting empty.
 */
using GalaSoft.MvvmLight;

namespace WpfControls.SimpleMsg
{
    public class FilterMsgClass : ViewModelBase
    {
        private int _Indexc;

        public FilterMsgClass()
        {
            this.Indexc = 1;
            this.IDValue1 = "";
            this.IDValue2 = "";
        }
        public int Indexc
        {
            get { return _Indexc; }
            set
            {
                _Indexc = value;
                RaisePropertyChanged("Indexc");
            }
        }

        /// <summary>
        /// The two ID properties raise no change notification, so bound views don't refresh when
        /// they are set.
        /// </summary>
        public string IDValue1
        {
            get;
            set;
        }

        public string IDValue2
        {
            get;
            set;
        }
    }
}
