/*
 * A TextBox subclass that carries extra bindable values (corner radius, label text and width,
 * watermark, an attached template, and hover and focus border brushes) for its style to read. Each
 * property is stored through the dependency property system and wrapped by an instance getter and
 * setter. The static constructor redirects the default style lookup to this type, so its
 * appearance comes from a style keyed on DefTextBox rather than the plain TextBox style.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace WpfControls.Themes
{
    /// <summary>
    /// DefTextbox与DefTextbox.xaml中的_RecordNodoub.style的交互逻辑
    /// </summary>
    public  class DefTextBox : TextBox
    {

        /// <summary>
        /// Registered with RegisterAttached but exposed only through instance wrappers, so it is
        /// read and written on the DefTextBox itself; with no value set, the corners are square.
        /// </summary>
        public static readonly DependencyProperty DefCornerRadiusProperty =
           DependencyProperty.RegisterAttached("DefCornerRadius", typeof(CornerRadius), typeof(DefTextBox), new FrameworkPropertyMetadata(new CornerRadius()));
        public CornerRadius DefCornerRadius
        {
            get { return (CornerRadius)GetValue(DefCornerRadiusProperty); }
            set { SetValue(DefCornerRadiusProperty, value); }
        }


        /// <summary>
        /// The explicit (double) cast matters: a plain 38 would box as an int, and the registration
        /// would fail because the default's type does not match the property type.
        /// </summary>
        public static readonly DependencyProperty LableWidthsdProperty =
            DependencyProperty.RegisterAttached("LableWidthsd", typeof(double), typeof(DefTextBox), new FrameworkPropertyMetadata((double)38));
        public double LableWidthsd
        {
            get { return (double)GetValue(LableWidthsdProperty); }
            set { SetValue(LableWidthsdProperty, value); }
        }

        public static readonly DependencyProperty DefLabelProperty =
           DependencyProperty.RegisterAttached("DefLabel", typeof(string), typeof(DefTextBox), new FrameworkPropertyMetadata("名称"));
        public string DefLabel
        {
            get { return (string)GetValue(DefLabelProperty); }
            set { SetValue(DefLabelProperty, value); }
        }


        public static readonly DependencyProperty WatermarkProperty =
           DependencyProperty.RegisterAttached("Watermark", typeof(string), typeof(DefTextBox), new FrameworkPropertyMetadata("请输入名字"));
        public string Watermark
        {
            get { return (string)GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        /// <summary>
        /// Defaults to null, so a template that uses this value has to cope with nothing being
        /// supplied.
        /// </summary>
        public static readonly DependencyProperty AttachContentProperty =
            DependencyProperty.RegisterAttached(
                "AttachContent",
                typeof(ControlTemplate),
                typeof(DefTextBox),
                new FrameworkPropertyMetadata(null)
                );

        public ControlTemplate AttachContent
        {
            get { return (ControlTemplate)GetValue(AttachContentProperty); }
            set { SetValue(AttachContentProperty, value); }
        }


        /// <summary>
        /// Inherits lets descendant elements in the tree pick up the value, and AffectsRender
        /// forces a redraw when it changes; it stays invisible until a brush is assigned.
        /// </summary>
        public static readonly DependencyProperty MouseOverBorderBrushProperty =
           DependencyProperty.RegisterAttached("MouseOverBorderBrush",
               typeof(Brush), typeof(DefTextBox),
               new FrameworkPropertyMetadata(Brushes.Transparent, FrameworkPropertyMetadataOptions.Inherits |
                   FrameworkPropertyMetadataOptions.AffectsRender));
        public Brush MouseOverBorderBrush
        {
            get { return (Brush)GetValue(MouseOverBorderBrushProperty); }
            set { SetValue(MouseOverBorderBrushProperty, value); }
        }


        /// <summary>
        /// Has no metadata options, so any visual update on change depends on the template binding
        /// to it.
        /// </summary>
        public static readonly DependencyProperty FocusBorderBrushProperty =
          DependencyProperty.RegisterAttached("FocusBorderBrush",
              typeof(Brush), typeof(DefTextBox),
              new FrameworkPropertyMetadata(null));
        public Brush FocusBorderBrush
        {
            get { return (Brush)GetValue(FocusBorderBrushProperty); }
            set { SetValue(FocusBorderBrushProperty, value); }
        }
        static DefTextBox()
        {
            // Without this override, WPF would keep using the base TextBox style and ignore the
            // custom properties.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DefTextBox),
                                         new FrameworkPropertyMetadata(typeof(DefTextBox)));
        }
        public DefTextBox()
        {
        }

    }
}
