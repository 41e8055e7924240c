/*
 * Dialog window that binds to itself and offers a list of strings with a selected value, an IsAll
 * flag and an IsEditText flag. The caller fills it through SettingShow, which sets an optional
 * title, may hide the select-all checkbox and assigns the items. The CaseItems setter then selects
 * the first item. Yes and close set DialogResult true or false for the caller's ShowDialog.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace WpfControls.Themes
{
    /// <summary>
    /// FendarenMessageListBox.xaml 的交互逻辑
    /// </summary>
    public partial class FendarenMessageListBox : Window, INotifyPropertyChanged
    {

        private ObservableCollection<string> _CaseItems;
        private string _CaseValue;
        private bool _IsAll;
        private bool _IsEditText;

        public FendarenMessageListBox()
        {
            InitializeComponent();
            // The collection is empty here, so CaseValue stays null until SettingShow assigns
            // items.
            CaseItems = new ObservableCollection<string>();
            IsAll = false;
            // Bindings in the XAML resolve against this window's own properties and pick up the
            // values set above.
            this.DataContext = this;
            HostPlantName.Focus();
        }

        //Items
        public ObservableCollection<string> CaseItems
        {
            get
            {
                return _CaseItems;
            }

            set
            {
                _CaseItems = value;
                // A null collection throws at Count before the change notification is raised.
                if (_CaseItems.Count != 0)
                {
                    // Assigning {"A","B"} selects "A"; an empty collection leaves the previous
                    // CaseValue unchanged.
                    CaseValue = _CaseItems[0];
                }

                NotifyPropertyChanged("CaseItems");
            }
        }
        // ItemValues
        public string CaseValue
        {
            get
            {
                return _CaseValue;
            }

            set
            {
                _CaseValue = value;
                NotifyPropertyChanged("CaseValue");
            }
        }

        public bool IsAll
        {
            get
            {
                return _IsAll;
            }

            set
            {
                _IsAll = value;
                NotifyPropertyChanged("IsAll");
            }
        }

        public bool IsEditText
        {
            get
            {
                return _IsEditText;
            }

            set
            {
                _IsEditText = value;
                NotifyPropertyChanged("IsEditText");
            }
        }

        #region INotifyPropertyChanged接口成员

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region 成员函数
        /// <summary>
        /// 属性更改通知
        /// </summary>
        /// <param name="info"></param>
        private void NotifyPropertyChanged(string info)
        {
            // With no subscribers the event field is null and nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion
        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseWindow(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();

        }


        /// <summary>
        /// yes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            // A true result tells the caller to read CaseValue and the flags.
            DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// 拖动整个窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DragWindow(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// 窗口信息设定
        /// </summary>
        /// <param name="ositems">表示下拉列表内部的Items集合</param>
        /// <param name="lablevalue">需要展示的Title内容</param>
        /// <param name="ischeckenble">当为开启全选模式时为True反之则为False</param>
        public void SettingShow(ObservableCollection<string> ositems, string lablevalue = "", bool ischeckenble = false)
        {
            // An empty string keeps the title declared in the XAML.
            if (lablevalue != "")
            {
                this.labeltitle.Content = lablevalue;
            }
            if (ischeckenble)
            {
                // Passing true hides CheckboxAlls; false leaves its visibility as declared.
                this.CheckboxAlls.Visibility = Visibility.Hidden;
            }
            // Items are assigned last so the setter selects their first entry as CaseValue.
            CaseItems = ositems;
        }
    }
}
