/*
 * Code-behind for a XAML-defined control that exposes one bindable double, LabFontSize, with a
 * default of 8, and loads its markup when constructed.
 */
using System.Windows;
using System.Windows.Controls;

namespace WpfControls.Themes
{
    /// <summary>
    /// DRectControl.xaml 的交互逻辑
    /// </summary>
    public partial class DRectControl 
    {

        /// <summary>
        /// The default must be a double literal (8d), because WPF rejects a default value whose
        /// type differs from the registered type.
        /// </summary>
        public static readonly DependencyProperty LabFontSizeProperty =
     DependencyProperty.Register("LabFontSize", typeof(double), typeof(DRectControl),
         new PropertyMetadata(8d));

        public double LabFontSize
        {
            get { return (double)GetValue(LabFontSizeProperty); }
            set { SetValue(LabFontSizeProperty, value); }
        }

        public DRectControl()
        {
            InitializeComponent();
        }
    }
}
