/*
 * Edits a list of hotkey-to-message pairs that is held in the static _hMOC collection and shown
 * through the HMOC property. Every HotkeyMsgbox instance and every HotkeyMsg constructor reads or
 * changes that same collection. Key presses in a row's text box become the row's hotkey text.
 * Clicking a row's message text opens a MsgEditBox dialog, and the message is written back only
 * when that dialog returns true. Deleting rows renumbers the items that remain.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace RenbeMex
{
    /// <summary>
    /// HotkeyMsgbox.xaml 的交互逻辑
    /// </summary>
    public partial class HotkeyMsgbox : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// This collection is static, so every HotkeyMsgbox instance shares it and adds one more
        /// empty row to it when constructed.
        /// </summary>
        public static ObservableCollection<HotkeyMsg> _hMOC = new ObservableCollection<HotkeyMsg>();
        public class HotkeyMsg : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;
            private void NotifyPropertyChanged(string info)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(info));
                }
            }
            private string _hotkey = "";
            private string _msg = "";
            /// <summary>
            /// The index is taken from the collection's count before the item is added, so the
            /// first item gets 0, the next gets 1, and so on.
            /// </summary>
            public HotkeyMsg()
            {
                index = HotkeyMsgbox._hMOC.Count;

            }
            private int _index ;
            public int index {
                get
                {
                    return _index;
                }
                set
                {
                    _index = value;
                    NotifyPropertyChanged("index");
                }
            }
            public string hotkey
            {
                get
                {
                    return _hotkey;
                }
                set
                {
                    _hotkey = value;
                    NotifyPropertyChanged("hotkey");
                }
            }
            public string msg
            {
                get
                {
                    return _msg;
                }
                set
                {
                    _msg = value;
                    NotifyPropertyChanged("msg");
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        public HotkeyMsgbox()
        {
            InitializeComponent();
            // The control is its own DataContext, so bindings in its markup resolve against HMOC
            // and its other members.
            this.DataContext = this;
            _hMOC.Add(new HotkeyMsg());
        }
        public ObservableCollection<HotkeyMsg> HMOC
        {
            get
            {
                return _hMOC;
            }
            set
            {
                _hMOC = value;
                NotifyPropertyChanged("HMOC");
            }
        }
        /// <summary>
        /// The sender's Tag, read as an int, picks the row by its position in _hMOC. The current
        /// message seeds the dialog.
        /// </summary>
        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MsgEditBox bt = new MsgEditBox(_hMOC[(int)(sender as TextBlock).Tag].msg);
            if (bt.ShowDialog() == true)
            {
                _hMOC[(int)(sender as TextBlock).Tag].msg = bt.Msg;
            }
        }
        /// <summary>
        /// A key is stored only when its name matches the pattern, which allows an optional F and
        /// then one or two letters or digits. For example "A", "D1", "F5" and "F12" match, while
        /// "Space" does not. A key with no modifier is stored as just its name, so "F5". With
        /// modifiers it is stored as the modifier flags and the name, so "Control+A". Keys that
        /// don't match leave the hotkey unchanged.
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Alt held alone takes the other branch. Alt together with another modifier falls
            // through to this one.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.Alt)
            {
                Regex regex = new Regex(@"^F{0,1}[\da-zA-Z]{1,2}$");
                if (e.KeyboardDevice.Modifiers == ModifierKeys.None && regex.IsMatch(e.Key.ToString()))
                {
                    _hMOC[(int)(sender as TextBox).Tag].hotkey = e.Key.ToString();
                }
                else if (e.KeyboardDevice.Modifiers != ModifierKeys.None && regex.IsMatch(e.Key.ToString()))
                {
                    _hMOC[(int)(sender as TextBox).Tag].hotkey = e.KeyboardDevice.Modifiers + "+" + e.Key.ToString();
                }
            }
            else
            {
                _hMOC[(int)(sender as TextBox).Tag].hotkey = "不支持alt";
            }
        }
        private void bt_add_Click(object sender, RoutedEventArgs e)
        {
            _hMOC.Add(new HotkeyMsg());
        }

        /// <summary>
        /// The selected rows are first copied into a list, so the removal below does not change
        /// SelectedItems while it is being enumerated.
        /// </summary>
        private void bt_cut_Click(object sender, RoutedEventArgs e)
        {
            List<HotkeyMsg> t = new List<HotkeyMsg>();
            int i = 0;

            foreach(var tt in dataGridMotionList.SelectedItems)
            {
                if(tt is HotkeyMsg)
                {
                    t.Add(tt as HotkeyMsg);
                }
            }
            t.ForEach(tm => _hMOC.Remove(tm));
            // The remaining items are renumbered from 0, so each index again equals its item's
            // position in _hMOC.
            foreach (HotkeyMsg th in _hMOC)
            {
                th.index = i++;
            }
        }
    }
}
