/*
 * Hosts the chart demo view as a user control whose constructor only loads its XAML-defined
 * content and adds no code-behind logic.
 */
using System.Windows;
using System.Windows.Controls;


using WpfClassLibrary;
using GalaSoft.MvvmLight.Command;
using LiveCharts;
using LiveCharts.Wpf;

namespace WpfControls.Themes
{
    /// <summary>
    /// ChartsDemo.xaml 的交互逻辑
    /// </summary>
    public partial class ChartsDemo : UserControl
    {
        #region 图表演示Charts相关代码
        public ChartsDemo()
        {
            InitializeComponent();
        }
        #endregion
    }

}
