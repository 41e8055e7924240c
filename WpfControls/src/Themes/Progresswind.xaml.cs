/*
 * A progress window that binds to itself: the constructor sets DataContext to the window, so the
 * XAML can bind to ProgValue, and each change raises PropertyChanged.
 */
using System.ComponentModel;
using System.Windows;

namespace WpfControls.Themes
{
    /// <summary>
    /// Progresswind.xaml 的交互逻辑
    /// </summary>
    public partial class Progresswind : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        public Progresswind()
        {
            InitializeComponent();
            DataContext = this;
        }

        private int _ProgValue;

        public int ProgValue
        {
            get { return _ProgValue; }
            set
            {
                // For example, a value of 99 or 100 closes the window first; the value is still
                // stored and the change notification still fires after Close returns.
                if (value >= 99)
                {
                    Close();
                }

                _ProgValue = value;
                NotifyPropertyChanged("ProgValue");
            }
        }
    }
}
