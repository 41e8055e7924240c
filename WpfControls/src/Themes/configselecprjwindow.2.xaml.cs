/*
 * Dialog window whose data context is a new ConfigWinModel held in the public CWM field, so a
 * caller can reach the model's list and chosen value around ShowDialog. Custom title-bar handlers
 * drag the window and switch it between sizes centred on the work area, keeping width at 1.3 times
 * height where they can. The confirm button ends the dialog with DialogResult true, and the cancel
 * button ends it with false; both require the window to have been opened with ShowDialog.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.IO;
using System.Windows.Controls;

namespace WpfControls.Themes
{
    /// <summary>
    /// ConfigSelecPrjWindow
    /// </summary>
    public partial class ConfigSelecPrjWindow : Window
    {
        public ConfigWinModel CWM;
        private List<DirectoryInfo>  sw = new List<DirectoryInfo>();
        #region 构造函数
        /// <summary>
        /// 窗体调用
        /// </summary>
        public ConfigSelecPrjWindow()
        {
            InitializeComponent();
            CWM = new ConfigWinModel();
            this.DataContext = this.CWM;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }
        #endregion


        #region 属性广播

        /// <summary>
        /// 属性通知
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 内部调用
        /// </summary>
        /// <param name="info"></param>
        void NotifyPropertyChanged(string info)
        {

            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        #endregion

        #region 模拟登录窗体拖拽
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        private void DragWindow(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                DragMove();
                // After the drag, a maximized window is restored to full work-area height with a
                // width of 1.3 times that, centred; for example, a 1040-pixel-high work area gives
                // 1352 by 1040 at top 0.
                if (WindowState == WindowState.Maximized)
                {
                    //判断是否处于全屏大小

                    this.Height = SystemParameters.WorkArea.Height;
                    this.Width = Height * 1.3;
                    this.Top = (SystemParameters.WorkArea.Height - this.Height) / 2;
                    this.Left = (SystemParameters.WorkArea.Width - this.Width) / 2;
                    WindowState = WindowState.Normal;
                }
                else if (this.Width == this.Height * 1.3)
                {
                    //判断是否处于登录窗口大小

                    this.Height = 792;
                    // Reached when the width is exactly 1.3 times the height, as the maximized
                    // branch above leaves it; the window then takes a fixed 1048 by 792 size,
                    // recentred on the work area.
                    this.Width = 1048;
                    this.Top = (SystemParameters.WorkArea.Height - this.Height) / 2;
                    this.Left = (SystemParameters.WorkArea.Width - this.Width) / 2;
                }
            }
            catch (Exception err)
            {
                // Errors from dragging or resizing are written to the console and otherwise
                // ignored; for example, DragMove throws when the left mouse button is not down.
                Console.WriteLine(this.ToString()+":684"+ err);
            }
        }
        #endregion

        #region 按键调用最大化、最小化、关闭
        private void Min_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void Max_Click(object sender, RoutedEventArgs e)
        {
            // Toggles between sizes: a window exactly at work-area height shrinks to 95% of it,
            // and any other window grows to the full height. On a 1920 by 1040 work area, the
            // first click gives 1040 high and 1352 wide at left 284; the next gives 988 high and
            // 1284.4 wide at top 26 and left 317.8.
            if (this.Height == SystemParameters.WorkArea.Height)
            {
                //判断是否处于全屏大小
                this.Height = SystemParameters.WorkArea.Height * 0.95;
                this.Width = Height * 1.3;
                this.Top = (SystemParameters.WorkArea.Height - this.Height) / 2;
                this.Left = (SystemParameters.WorkArea.Width - this.Width) / 2;
            }
            else
            {
                this.Height = SystemParameters.WorkArea.Height;
                // The 1.3 ratio is kept only when it fits and the work area is at least 1600 wide;
                // otherwise the window spans the full work-area width.
                if (this.Height * 1.3 < SystemParameters.WorkArea.Width && SystemParameters.WorkArea.Width >= 1600)
                    this.Width = this.Height * 1.3;
                else
                    this.Width = SystemParameters.WorkArea.Width;
                this.Top = (SystemParameters.WorkArea.Height - this.Height) / 2;
                this.Left = (SystemParameters.WorkArea.Width - this.Width) / 2;
            }
        }

        private void Shutdown_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window shown with ShowDialog and makes that call
            // return false.
            this.DialogResult = false ;
        }
        #endregion

        /// <summary>
        /// 向上查找
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        private static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            // Walks up visual parents until one is exactly of type T, not a subclass; it returns
            // null once the root is passed with no match.
            while (source != null && source.GetType() != typeof(T))
                source = VisualTreeHelper.GetParent(source);
            return source;
        }

        #region 下拉菜单选择
        private void HostPlantName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// 确认、取消按键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button bt = sender as Button;
            string name = bt.Name;
            // The clicked button is identified by the Name set in markup; any other name does
            // nothing.
            switch (name)
            {
                case "yesbutt":
                    this.DialogResult = true;
                    this.Close();
                    break;
                case "nobutt":
                    Shutdown_Click(sender, e);
                    break;
                default:
                    break;
            }           
        }

    }
}
