/*
 * Provides a modal window for editing one message string, with the string given to the constructor
 * and read back through Msg. It also builds one row of eight BitCheckBox controls and a matching
 * row of read-only cells labelled 0 to 7. ID and DLC are bindable integer properties that raise
 * change notifications.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RenbeMex
{
    /// <summary>
    /// MsgEditBox.xaml 的交互逻辑
    /// </summary>
    public partial class MsgEditBox :  Window, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        public MsgEditBox(string msg)
        {
            InitializeComponent();
            Msg = msg;
            // Msg is assigned before the window becomes its own DataContext. The bindings
            // therefore see the initial value once they attach.
            DataContext = this;
            // This adds eight BitCheckBox controls to Dp, one for each bit position.
            for(int i=0 ;i<8;i++)
            {
                Dp.Children.Add(new BitCheckBox());
            }
            // These read-only cells show the numbers 0 to 7 under the checkboxes. A Label is added
            // after them as the last child of Dp1.
            for(int j=0 ;j<8;j++)
            {
                TextBox textBox = new TextBox();
                textBox.Text = j.ToString();
                textBox.Width = 14;
                textBox.Background = Brushes.Azure;
                textBox.HorizontalContentAlignment = HorizontalAlignment.Center;
                textBox.IsReadOnly = true;
                Dp1.Children.Add(textBox);
            }
            Dp1.Children.Add(new Label());
        }
        private string _msg;

        /// <summary>
        /// The message being edited; read it back once the box is closed with OK.
        /// </summary>
        public string Msg
        {
            get { return _msg; }
            set
            {
                _msg = value;
                NotifyPropertyChanged("Msg");
            }
        }

        /// <summary>
        /// Setting DialogResult closes a window opened with ShowDialog and makes ShowDialog return
        /// true, which is the signal the caller checks before copying Msg.
        /// </summary>
        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private int _id;
        private int _dlc;
        public int ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
                NotifyPropertyChanged("ID");
            }
        }
        public int DLC
        {
            get
            {
                return _dlc;
            }
            set
            {
                _dlc = value;
                NotifyPropertyChanged("DLC");
            }
        }
    }
}
