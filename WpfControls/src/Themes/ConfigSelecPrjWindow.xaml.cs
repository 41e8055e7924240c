/*
 * A project selection dialog and its view model. The window creates a ConfigWinModel and makes it
 * the DataContext, so bindings read the host plant name list and the selected value from it.
 * Title-bar handlers move, minimize and resize the window, keeping a 1.3 width-to-height ratio
 * when sizing to the work area. The yes and no buttons end the dialog by setting DialogResult,
 * which the caller gets back from ShowDialog.
 */
using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.IO;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Linq.Expressions;
using Microsoft.Win32;

namespace WpfControls.Themes
{
    public partial class ConfigSelecPrjWindow : Window
    {
        /// <summary>
        /// Public, so code holding the window can reach the same view model instance that the
        /// bindings use.
        /// </summary>
        public ConfigWinModel CWM;
        public ConfigSelecPrjWindow()
        {
            InitializeComponent();
            CWM = new ConfigWinModel();
            this.DataContext = CWM;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }
        
        List<DirectoryInfo> sw = new List<DirectoryInfo>();//创建泛型集合对象
        
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        /// <summary>
        /// 窗体加载
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        #region 窗体移动、缩放、关闭
        /// <summary>
        /// 拖动窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DragWindow(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove returns only after the mouse button is released, so the size
                // adjustments below run after the drag has ended.
                DragMove();
                // Dragging a maximized window restores it to full work-area height with a 1.3
                // ratio and centres it; for example, a 1040-high work area gives 1040 by 1352.
                if (this.WindowState == WindowState.Maximized)
                {
                    this.Height = SystemParameters.WorkArea.Height;
                    this.Width = this.Height * 1.3;
                    Top = ((double)SystemParameters.WorkArea.Height - this.Height) / 2;
                    Left = ((double)SystemParameters.WorkArea.Width - this.Width) / 2;
                    //窗口大小变化
                    WindowState = WindowState.Normal;
                }
                else if (this.Width == this.Height * 1.3)
                {
                    // A window exactly 1.3 times as wide as it is high (the shape set above or by
                    // Max_Click) goes back to the fixed 1048 by 792 size and is centred; because
                    // the comparison is exact, any other size is left as it is.
                    this.Height = 792;
                    this.Width = 1048;
                    Top = ((double)SystemParameters.WorkArea.Height - this.Height) / 2;
                    Left = ((double)SystemParameters.WorkArea.Width - this.Width) / 2;
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(this.ToString() + ":" + 684 + err);
            }
        }

        private void Min_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// 窗体大小变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Max_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the size: when the window already fills the work-area height it shrinks to
            // 95% of it, so 1040 becomes 988 high and 1284.4 wide, centred.
            if (this.Height == SystemParameters.WorkArea.Height)
            {
                this.Height = SystemParameters.WorkArea.Height * 0.95;
                this.Width = this.Height * 1.3;
                Top = ((double)SystemParameters.WorkArea.Height - this.Height) / 2;
                Left = ((double)SystemParameters.WorkArea.Width - this.Width) / 2;
            }
            else
            {
                this.Height = SystemParameters.WorkArea.Height;
                // Otherwise the window takes the full height and uses the 1.3 ratio only if that
                // fits and the work area is at least 1600 wide; 1920 wide gives 1352, while 1366
                // wide falls back to the full width.
                if ((this.Height * 1.3) < SystemParameters.WorkArea.Width && SystemParameters.WorkArea.Width >= (double)1600)
                {
                    this.Width = this.Height * 1.3;
                }
                else
                {
                    this.Width = SystemParameters.WorkArea.Width;
                }

                Top = ((double)SystemParameters.WorkArea.Height - this.Height) / 2;
                Left = ((double)SystemParameters.WorkArea.Width - this.Width) / 2;
            }
        }

        private void Shutdown_Click(object sender, RoutedEventArgs e)
        {
            // Assigning DialogResult closes the dialog and makes ShowDialog return false.
            this.DialogResult = false;
        }
        #endregion

        /// <summary>
        /// 处理可视化上寻找父类对象的方法 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        private static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            // Matches on the exact runtime type, so subclasses of T are skipped; the source itself
            // can be the result, and the result is null once the walk passes the root.
            while (source != null && source.GetType() != typeof(T))
                source = VisualTreeHelper.GetParent(source);

            return source;
        }

        /// <summary>
        /// 绑定站点名称
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HostPlantName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }


        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var o = sender as Button;
            // Dispatches on the Name given in XAML; a button with any other name does nothing.
            switch(o.Name)
            {
                case "yesbutt":
                    {
                        this.DialogResult = true;
                        this.Close();
                        return;
                    }
                case "nobutt":
                    {
                        // Reuses the close-button path, so cancelling and closing from the title
                        // bar both end with DialogResult false.
                        Shutdown_Click(sender, e);
                        return;
                    }
            }
        }
    }



    #region 框架自定义项--用户信息，输入
    /// <summary>
    /// View model behind the window's bindings, using MvvmLight's ViewModelBase for change
    /// notification; its constructor starts the plant name list empty rather than null.
    /// </summary>
    public class ConfigWinModel : GalaSoft.MvvmLight.ViewModelBase
    {
        #region Data
        #region Li

        private System.Collections.ObjectModel.ObservableCollection<string> _LiHostPlantName;
        public System.Collections.ObjectModel.ObservableCollection<string> LiHostPlantName
        {
            get
            {
                return this._LiHostPlantName;
            }
            set
            {
                // Notifies only when a different collection instance is assigned; items added to
                // the same collection are reported by ObservableCollection itself.
                if (this._LiHostPlantName != value)
                {
                    this._LiHostPlantName = value;
                    this.RaisePropertyChanged("LiHostPlantName");
                }
            }
        }
        #region 绑定值下拉列表框

        private object _LiHostPlantNameValue;
        public object LiHostPlantNameValue
        {
            get
            {
                return
                    _LiHostPlantNameValue;
            }
            set
            {
                // Unlike the list, this setter raises a change notification on every assignment,
                // even when the value is unchanged.
                _LiHostPlantNameValue = value;
                RaisePropertyChanged("LiHostPlantNameValue");
            }
        }
        #endregion

        #endregion
        #endregion

        /// <summary>
        /// 初始化构造函数
        /// </summary>
        public ConfigWinModel()
        {
            //构造函数初始化数据框架
            this.LiHostPlantName = new System.Collections.ObjectModel.ObservableCollection<string>();
        }
    }
    #endregion
}
