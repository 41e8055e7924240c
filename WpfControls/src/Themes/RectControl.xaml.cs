/*
 * User control whose only own logic is a LabFontSize dependency property registered on
 * RectControl, with a default of 12 that holds until a binding, style or caller sets another
 * value.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfControls.Themes
{
   public partial class RectControl :UserControl
    {
        public RectControl()
        {
            InitializeComponent();
        }

        public Double LabFontSize
        {
            get
            {
                return (Double) GetValue(LabFontSizeProperty);
            }
            set { SetValue(LabFontSizeProperty, value); }
        }

        public static readonly DependencyProperty LabFontSizeProperty = DependencyProperty.Register("LabFontSize", typeof(Double), typeof(RectControl), new PropertyMetadata(12d));
    }
}
