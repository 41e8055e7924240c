/*
 * A window that shows the live values of signals the user picks. The add button opens
 * SignalChooseWin and appends the confirmed choice to _listSig. A 50 ms timer rebuilds the
 * displayed lines on each tick, reading IdMsgItems but never changing it. For each chosen signal,
 * a tick finds the first message with that signal's ID and then the first detail entry starting
 * with the signal's name. It shows that entry with tabs for the separators, or a not-present line
 * when nothing matches.
 */
using ObneVan.StructDefine;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

namespace GarvoLor.Windows
{
    /// <summary>
    /// SignalWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SignalWindow : Window
    {
        /// <summary>
        /// The default collection is created once at registration, so every SignalWindow that never
        /// sets IdMsgItems shares that one instance.
        /// </summary>
        public static readonly DependencyProperty IdMsgItemsProperty = DependencyProperty.Register(
            "IdMsgItems", typeof(ObservableCollection<MessageDetail>), typeof(SignalWindow), new PropertyMetadata(new ObservableCollection<MessageDetail>())
            );

        public ObservableCollection<MessageDetail> IdMsgItems
        {
            get { return (ObservableCollection<MessageDetail>)GetValue(IdMsgItemsProperty); }
            set { SetValue(IdMsgItemsProperty, value); }
        }

        // DispatcherTimer setup  
        private readonly DispatcherTimer Timer = new DispatcherTimer(DispatcherPriority.ApplicationIdle);

        /// <summary>
        /// Signals are kept in the order they were added, and duplicates are kept, so each copy
        /// gets its own line.
        /// </summary>
        private List<ViewModel.SignalInfo> _listSig = new List<ViewModel.SignalInfo>();

        /// <summary>
        /// The collection is cleared and refilled on every tick rather than replaced.
        /// </summary>
        private ObservableCollection<string> _listSigValue = new ObservableCollection<string>();

        public SignalWindow()
        {
            InitializeComponent();
            // Because of the ApplicationIdle priority, ticks are delayed while the dispatcher has
            // other work.
            this.Timer.IsEnabled = true;
            // Refreshes the displayed values every 50 ms while the window is open.
            this.Timer.Interval = TimeSpan.FromMilliseconds(50);
            this.Timer.Tick += new EventHandler(this.Timer_Tick);
            // Stopping on close keeps ticks from running after the window is gone.
            this.Closed += (s, e) => this.Timer.Stop();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // 清空_listSigValue
            _listSigValue.Clear();
            // 接收到的ID
            List<int> listId = new List<int>();
            foreach (var item in IdMsgItems)
            {
                // listId is parallel to IdMsgItems, so an index found in it selects the matching
                // message; with repeated IDs, IndexOf gives the first.
                listId.Add(item.ID);
            }
            foreach (var sigName in _listSig)
            {
                if (listId.Contains(sigName.MsgID))
                {
                    MessageDetail message = IdMsgItems[listId.IndexOf(sigName.MsgID)];
                    bool isFind = false;
                    // An entry reads "name^description^[raw]": the whole name must stand at its start.
                    string pattern = "^" + Regex.Escape(sigName.SignalName) + @"\^.+";
                    foreach (string item in message.DetailS)
                    {
                        // With signal Speed, "Speed^fast^[3]" matches, but "SpeedMax^1^[3]" does
                        // not, because a caret must follow the full name.
                        if (Regex.IsMatch(item, pattern))
                        {
                            // The "^" separators are replaced literally, not as anchors, by
                            // String.Replace.
                            _listSigValue.Add(Regex.Match(item, pattern).Value.Replace(@"^", "\t\t"));
                            isFind = true;
                            break;
                        }
                    }
                    if (!isFind)
                    {
                        _listSigValue.Add(sigName.SignalName + "\t\t" + "Signal not present");
                    }
                }
                else
                {
                    // Signals whose message ID has not been received get the same not-present
                    // line.
                    _listSigValue.Add(sigName.SignalName + "\t\t" + "Signal not present");
                }
            }
            // On later ticks this assigns the same collection again, so the ListBox keeps
            // following its changes.
            listboxSig.ItemsSource = _listSigValue;
        }

        // 添加按钮
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.SignalInfo sigInfo = new ViewModel.SignalInfo();
            SignalChooseWin signalChooseWin = new SignalChooseWin();
            // Show blocks until the dialog closes and replaces sigInfo with the selection or null.
            bool? r = signalChooseWin.Show(ref sigInfo);
            if (r==true)
            {
                // A confirmed dialog with no signal picked gives null, which is skipped.
                if (sigInfo!=null)
                {
                    _listSig.Add(sigInfo);
                }
            }           
        }
    }
}
