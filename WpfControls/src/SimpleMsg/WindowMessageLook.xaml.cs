/*
 * Code-behind for a message viewer window that shows the message list of one chosen device. It
 * binds to the shared view model instance and records itself in static fields while it is open.
 * Its buttons minimise, toggle a near-maximised size, close and drag the window. Choosing a device
 * in the combo box finds it in FireConfigMode.instance.CuDevi by its "type:name" text and points
 * the view model at that device's message collection. The clear button empties that collection on
 * the window's dispatcher.
 */
using WelreTia;
using WelreTia.EnumDefine;
using WelreTia.StructDefine;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace WpfControls.SimpleMsg
{
    public partial class WindowMessageLook : Window
    {
        public static bool IsWindow = false;
        public static Window IsHwnd = null;
        /// <summary>
        /// This is the same instance as WindowMessageLookViewModel.Wmlvm, so every window of this
        /// type shares one view model and one device selection.
        /// </summary>
        WindowMessageLookViewModel priWmlvm = WindowMessageLookViewModel.Wmlvm;
        /// <summary>
        /// This is captured on the thread that constructs the window.
        /// </summary>
        private readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;

        public WindowMessageLook()
        {
            this.InitializeComponent();
            IsWindow = true;
            IsHwnd = this;
            this.DataContext = priWmlvm;
        }
        private void GoToClear_Click(object sender, RoutedEventArgs e)
        {
            _dispatcher.Invoke(() =>
            {
                // Nothing is cleared until a device has been chosen in the combo box.
                if (priWmlvm._cd != null)
                {
                    priWmlvm._cd.CurDevice.ShowmsgItems.Clear();
                }
            }); 
        }
        /// <summary>
        /// 界面布局代码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Min_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;  
        }

        private void Max_Click(object sender, RoutedEventArgs e)
        {
            // Full work-area height counts as maximised, so the window goes back to 95% of that
            // height with width 1.3 times height, centred; for example, a 1000-high work area
            // gives height 950, width 1235 and top 25.
            if (this.Height == SystemParameters.WorkArea.Height)
            {
                this.Height = SystemParameters.WorkArea.Height * 0.95;
                this.Width = this.Height * 1.3;
                this.Top = (SystemParameters.WorkArea.Height - this.Height) / 2;
                this.Left = (SystemParameters.WorkArea.Width - this.Width) / 2;
            }
            else
            {
                this.Height = SystemParameters.WorkArea.Height;
                // The 1.3 ratio is kept only on work areas at least 1600 wide that can fit it; for
                // example, on 1920x1040, 1352 < 1920, so width is 1352, left is 284 and top is 0.
                if (this.Height * 1.3 < SystemParameters.WorkArea.Width && SystemParameters.WorkArea.Width >= 1600)
                {
                    this.Width = this.Height * 1.3;
                }
                else
                {
                    this.Width = SystemParameters.WorkArea.Width;
                }
                this.Top = (SystemParameters.WorkArea.Height - this.Height) / 2;
                this.Left = (SystemParameters.WorkArea.Width - this.Width) / 2;
            }
        }

        private void Shutdown_Click(object sender, RoutedEventArgs e)
        {     
            this.Close();
            IsWindow = false;
            IsHwnd = null;
        }

        private void DragWindow(object sender, MouseButtonEventArgs e)//拖动窗口到任意位置
        {
            this.DragMove();
        }   
        /// <summary>
        /// comboBox选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (priWmlvm.EnumCdNameValue != null)
            {
                // InitEnumCd builds items as "type:name", so a device name containing ':' splits
                // into more than two parts and is ignored here.
                string[] split = priWmlvm.EnumCdNameValue.ToString().Split(':');
                if (split.Count() == 2)
                {
                    var Curd = FireConfigMode.instance.CuDevi.FirstOrDefault(x =>
                    ((HardwareTypes)x.CurDevice.DeviceInfo.DeviceType).ToString() == split[0] &&
                               x.CurDevice.DeviceString == split[1]);
                    if (Curd != null)
                    {
                        // GoToClear_Click clears the collection held in _cd. StartMsgItems refers
                        // to that same collection, so clearing it empties the list on screen.
                        priWmlvm._cd = Curd;
                        priWmlvm.StartMsgItems = Curd.CurDevice.ShowmsgItems;                                                
                    }
                }
            }
        }
    }
}
