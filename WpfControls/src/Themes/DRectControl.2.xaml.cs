/*
 * User control whose only own logic is a LabFontSize dependency property with a default of 8,
 * which bindings, styles or callers can override.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfControls.Themes
{
    /// <summary>
    /// DRectControl 2产线块
    /// </summary>
    public partial class DRectControl : UserControl
    {
        public DRectControl()
        {
            InitializeComponent();
        }

        public Double LabFontSize
        {
            get
            {
                return (Double)GetValue(LabFontSizeProperty);
            }
            set { SetValue(LabFontSizeProperty, value); }
        }
        /// <summary>
        /// Registered against DRectControl, so its storage and default are separate from
        /// RectControl's identically named property, which defaults to 12.
        /// </summary>
        public static readonly DependencyProperty LabFontSizeProperty = DependencyProperty.Register("LabFontSize", typeof(Double), typeof(DRectControl), new PropertyMetadata(8d));
    }
}
