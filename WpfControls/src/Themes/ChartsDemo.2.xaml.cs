/*
 * Hosts the chart demo user control; the constructor only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using LiveCharts;
using LiveCharts.Defaults;
using LiveCharts.Wpf;

namespace WpfControls.Themes
{
    /// <summary>
    /// 图表的展现模式
    /// </summary>
    public partial class ChartsDemo : UserControl
    {

        public ChartsDemo()
        {
            InitializeComponent();
        }
    }
}
