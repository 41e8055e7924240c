/*
 * Code-behind for a WPF control that binds a CT01BModel, built from the given FendarenNeoDevice,
 * as its data context and forwards most UI events to that model. The constructor hands the model a
 * back-reference to this control and to the settings stack panel before asking it to read the
 * device and initialise. Handlers start or stop the model's timed-send work, keep the filter
 * grid's enabled state, row numbers and fourteen-row cap in step with the model, edit the
 * send-item list, and count rapid title clicks to reveal the debug area.
 */
namespace WpfControls.SimpleMsg
{
    #region space
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;
    using ExceptionRecords;
    using WelreTia;
    using System.Collections.Generic;
    #endregion

    public partial class PortWind_CT01BControl : UserControl
    {
        /// <summary>
        /// Shared by every handler here; the model also holds a reference back to this control
        /// through pwid.
        /// </summary>
        private CT01BModel ctm;

        public FendarenNeoDevice curDevice;

        /// <summary>
        /// Title click counter, reset to zero by the timer or when it reaches a multiple of three.
        /// </summary>
        private int i;

        public PortWind_CT01BControl(FendarenNeoDevice cd)
        {
            this.InitializeComponent();
            this.ctm = new CT01BModel(cd);
            this.ctm.pwid = this;
            this.DataContext = this.ctm;
            this.curDevice = cd;
            // DeviceSettingStackPanel exists only after InitializeComponent, so this assignment
            // must follow it.
            this.ctm.Spanel = this.DeviceSettingStackPanel;
            this.ctm.InitReadDevice();
            this.ctm.Init();
            // Later changes are mirrored by the FilterState checked and unchecked handlers.
            this.FilterMes.IsEnabled = this.ctm.IsFilterState;
        }

        /// <summary>
        /// Runs when the garbage collector finalizes the control, not when it is unloaded.
        /// </summary>
        ~PortWind_CT01BControl()
        {
            this.ctm.ThreadAbout();
        }

        public void Init(bool bo)
        {
        }

        private void checkEnable_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void checkUnEnable_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void IsTimerSendCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            var bo = this.ctm.IsTimerSend;
            // Unchecking calls ThreadAbout2 on the model instead.
            this.ctm.ThreadsFunc2();
        }

        private void IsTimerSendCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            this.ctm.ThreadAbout2();
        }

        void FilterMes_Unloaded(object sender, RoutedEventArgs e)
        {
            var d = (DataGrid) sender;
            // Commits a pending row edit so it reaches the bound item before the grid goes away.
            d.CommitEdit(DataGridEditingUnit.Row, true);
        }

        void FilterMes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        void FilterMes_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Selects and focuses the right-clicked row so the delete menu acts on the row under
            // the pointer.
            e.Row.MouseRightButtonDown += (s, a) => {
                a.Handled = true;
                var t = sender as DataGrid;
                t.SelectedIndex = (s as DataGridRow).GetIndex();
                (s as DataGridRow).Focus();
            };
            // Renumbers every filter row on each row load.
            StrTestIndexSort();
            #region 过滤ID个数限制14 
            // Deferred so the warning and removal run after row loading finishes. The rows past
            // the fourteenth, the ones just added, are removed.
            if (ctm.FilterItems.Count() > 14) {
                this.Dispatcher.BeginInvoke(new Action(delegate {
                    MessageBox.Show("警告！已超出范围\n最大过滤ID只支持14个");
                    while (ctm.FilterItems.Count > 14) ctm.FilterItems.RemoveAt(ctm.FilterItems.Count - 1);
                }));
            }
            #endregion
        }


        private void FilterState_Checked(object sender, RoutedEventArgs e)
        {
            // Copies the model's flag so the grid's enabled state follows it.
            this.FilterMes.IsEnabled = this.ctm.IsFilterState;
        }

        private void FilterState_UnChecked(object sender, RoutedEventArgs e)
        {
            this.FilterMes.IsEnabled = this.ctm.IsFilterState;
        }

        private void ListBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void menuInsertAfter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var a = new PortWind_CT01BControlc();
                a.ctm = this.ctm;
                // The new item shares this control's model; failures are recorded, not rethrown.
                this.ctm.SendFuncItems.Add(a);
            }
            catch (Exception ae)
            {
                ExceptionRecord.RecordException(ae);
            }
        }

        private void menuDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var c = this.ctm.SelSendFuncItem as PortWind_CT01BControlc;
                // A null selection or an item of another type leaves the list unchanged.
                if (c != null) this.ctm.SendFuncItems.Remove(c);
            }
            catch (Exception ae)
            {
                ExceptionRecord.RecordException(ae);
            }
        }

        private void DataGridmenuDelete_Click(object sender, RoutedEventArgs e)
        {
            // Selected items are copied first because removing from FilterItems changes
            // SelectedItems while it would be enumerated.
            List<FilterMsgClass> fl = new List<FilterMsgClass>();
            var ii = this.ctm.FilterValue;

            foreach (var s in FilterMes.SelectedItems)
                if (s is FilterMsgClass) fl.Add(s as FilterMsgClass);
            fl.ForEach(tm => this.ctm.FilterItems.Remove(tm));
            // Closes numbering gaps: deleting row 2 of 5 leaves rows numbered 1 to 4.
            StrTestIndexSort();
        }

        private void ComboBox_Selected(object sender, SelectionChangedEventArgs e)
        {
            // Rebuilds the settings panel and reloads images when the combo selection changes.
            this.ctm.CreateSpanel(null);
            this.ctm.LoadDeviceTypeImagesc();
        }

        private void StrTestIndexSort()
        {
            // Numbers rows from 1 in collection order.
            var l = 1;
            foreach (var j in this.ctm.FilterItems)
            {
                j.Indexc = l;
                l ++;
            }
        }

        private void Grid_MainTitle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.i ++;
                var Tims = new DispatcherTimer();
                Tims.Interval = new TimeSpan(0, 0, 0, 0, 300);
                // The first press's timer ticks 300 ms after it and zeroes the counter, so all
                // three presses must fall inside that window: presses at 0, 100 and 200 ms give 1,
                // 2, 3.
                Tims.Tick += (s, e1) =>
                             {
                                 Tims.IsEnabled = false;
                                 this.i = 0;
                             };
                Tims.IsEnabled = true;
                if (this.i%3 == 0)
                {
                    // Stops only this press's timer; earlier ones still tick and just zero the
                    // counter again.
                    Tims.IsEnabled = false;
                    this.i = 0;
                    this.ctm.IsDebugVisibility = Visibility.Visible;
                }
            }
            catch (Exception ae)
            {
                ExceptionRecord.RecordException(ae);
            }
        }

        private void TabItemsWinds1_SelectionChanging(object sender, MouseButtonEventArgs e)
        {
           // Clicks here count toward the same triple-click as the title.
           this.Grid_MainTitle_MouseDown(sender, e);
        }
    }
}
