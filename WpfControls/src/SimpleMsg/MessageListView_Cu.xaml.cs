/*
 * Hosts an editable DataGrid of FireMessage rows and uses the control itself as DataContext, so
 * the grid binds through MessageOc and Sttitle. Context-menu handlers insert blank rows next to
 * the selection or remove the selected rows from the backing collection. When a cell edit commits,
 * the row is deep-copied twice and the edited text is applied to one copy according to the column
 * header. If any field then differs, CusMsgChange is raised, and listeners read ChangedMsg and
 * ChangeBeforeMsg. Right-clicking a row selects and focuses it first, so the menu acts on the row
 * that was clicked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Collections.ObjectModel;
using WelreTia;

namespace WpfControls.SimpleMsg
{
    /// <summary>
    /// MessageListView_Cu.xaml 的交互逻辑
    /// </summary>
    public partial class MessageListView_Cu : UserControl, INotifyPropertyChanged
    {
        #region Property
        private ObservableCollection<FireMessage> _messageOc;
        private string _Sttitle;

        public FireMessage ChangedMsg = new FireMessage();
        public FireMessage ChangeBeforeMsg = new FireMessage();

        #endregion

        public MessageListView_Cu()
        {
            InitializeComponent();
            _messageOc = new ObservableCollection<FireMessage>();
            // One blank message is added so that the grid opens with a row to edit or insert
            // around.
            _messageOc.Add(new FireMessage());

            // Binding paths in the XAML resolve against this control's own properties.
            this.DataContext = this;
            ChangedMsg = new FireMessage();
        }
        #region Property
        public ObservableCollection<FireMessage> MessageOc
        {
            set
            {
                if (this._messageOc != value)
                {
                    // Any open row edit is committed before the collection is replaced, so the
                    // edit is written to the old list before the grid rebinds.
                    this.dataGridMessageList.CommitEdit(DataGridEditingUnit.Row, true);
                    this._messageOc = value;
                    this.NotifyPropertyChanged("MessageOc");
                }
            }
            get { return this._messageOc; }
        }
        public string Sttitle
        {
            set
            {
                this._Sttitle = value;
                this.NotifyPropertyChanged("Sttitle");
            }
            get { return this._Sttitle; }
        }
        #endregion 
        #region eventHander
        private void menuInsertAfter_Click(object sender, RoutedEventArgs e)
        {
            // Inserting at SelectedIndex + 1 puts the blank row directly after the selection: a
            // selection at 2 inserts at 3.
            if (dataGridMessageList.SelectedItem is FireMessage)
                _messageOc.Insert(dataGridMessageList.SelectedIndex + 1, new FireMessage());
        }

        private void menuInsertBefore_Click(object sender, RoutedEventArgs e)
        {
            if (dataGridMessageList.SelectedItem is FireMessage)
                _messageOc.Insert(dataGridMessageList.SelectedIndex, new FireMessage());
        }

        private void menuDelete_Click(object sender, RoutedEventArgs e)
        {
            // The selected messages are copied into a separate list first, because removing them
            // from the collection changes SelectedItems while it is being enumerated.
            List<FireMessage> msgList = new List<FireMessage>();

            foreach (object ob in dataGridMessageList.SelectedItems)
            {
                if (ob is FireMessage)
                    msgList.Add(ob as FireMessage);
            }
            msgList.ForEach(tm => _messageOc.Remove(tm));

        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        //定义一个方法，用于通知改变的值的名称
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        public delegate void MyChangeEventHandler(object sender);
        public event MyChangeEventHandler CusMsgChange;
        /// <summary>
        /// Raised only from the cell-edit handler, with this control as sender.
        /// </summary>
        public void OnCusMsgChange(object sender)
        {
            if (CusMsgChange != null)
            {
                CusMsgChange(sender);
            }
        }
        private void dataGridMessageList_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            try
            {
                if (e.EditAction == DataGridEditAction.Commit)
                {
                    // Both copies are taken before the edited value is written back to the row, so
                    // ChangeBeforeMsg keeps the old values and ChangedMsg receives the new text
                    // below.
                    ChangedMsg = FendarenCommon.CopyHelper.DeepCopy<FireMessage>(e.Row.Item as FireMessage) as FireMessage;
                    ChangeBeforeMsg = FendarenCommon.CopyHelper.DeepCopy<FireMessage>(e.Row.Item as FireMessage) as FireMessage;

                    // Columns are identified by their header text, so a header renamed in the XAML
                    // no longer matches any branch and its edits go undetected.
                    if ((e.Column.Header as string) == "名称")
                    {
                        ChangedMsg.Name = (e.EditingElement as TextBox).Text;
                    }
                    else if ((e.Column.Header as string) == "Arb ID")
                    {
                        ChangedMsg.ArbId = (e.EditingElement as TextBox).Text;
                    }
                    else if ((e.Column.Header as string) == "DLC")
                    {
                        // Non-numeric DLC text throws here and is handled by the catch below.
                        ChangedMsg.Dlc = (uint)Convert.ToInt32((e.EditingElement as TextBox).Text) ;
                    }
                    else if ((e.Column.Header as string) == "数据")
                    {
                        ChangedMsg.MeData = (e.EditingElement as TextBox).Text;
                    }
                    else if ((e.Column.Header as string) == "备注")
                    {
                        ChangedMsg.Note = (e.EditingElement as TextBox).Text;
                        
                    }
                    // The event fires only when a field actually differs, so committing unchanged
                    // text raises nothing.
                    if (ChangedMsg.Name != ChangeBeforeMsg.Name || ChangedMsg.MeData != ChangeBeforeMsg.MeData
                        || ChangedMsg.ArbId != ChangeBeforeMsg.ArbId || ChangedMsg.Dlc != ChangeBeforeMsg.Dlc
                        || ChangedMsg.Note != ChangeBeforeMsg.Note)
                        OnCusMsgChange(this);

                }
            }
            catch(Exception ex)
            {
                // The failure is logged and shown to the user rather than leaving the edit
                // handler, and the edit itself is not cancelled.
                ExceptionRecords.ExceptionRecord.RecordException(ex);
                Themes.FendarenMessageBox.Instance.Show(this, ex.Message, "确认框", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }

        }

        private void dataGridMessageList_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Each loaded row gets a right-button handler that marks the event as handled, selects
            // the row by its index and focuses it, so the context menu targets that row.
            e.Row.MouseRightButtonDown += new MouseButtonEventHandler((s, a) =>
            {
                a.Handled = true;
                (sender as DataGrid).SelectedIndex = (s as DataGridRow).GetIndex();
                (s as DataGridRow).Focus();
            });
        }
    }
}
