using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RenbeMex.Controls
{
    /// <summary>
    /// A lamp of a user page: a circle in Color.
    /// </summary>
    public class Indicator : ContentControl
    {
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(Color), typeof(Indicator),
            new PropertyMetadata(Colors.Gray, (o, e) => ((Ellipse)((Indicator)o).Content).Fill = new SolidColorBrush((Color)e.NewValue)));

        public Indicator()
        {
            Width = 30;
            Height = 30;
            Content = new Ellipse { Fill = new SolidColorBrush(Colors.Gray), Stroke = Brushes.Black };
        }

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }
    }
}
