/*
 * Lookless control with a style keyed by its type, carrying an integer status and a name as
 * dependency properties so a template can bind to them and they can take bindings or styles.
 */
namespace RenbeMex
{
    using System.Windows;
    using System.Windows.Controls;

    public class MyLed : Control
    {
        public static readonly DependencyProperty LedStatusProperty;
        public static readonly DependencyProperty LedNameProperty;

        static MyLed()
        {
            LedStatusProperty = DependencyProperty.Register("LedStatus", typeof(int), typeof(MyLed),
                new PropertyMetadata(0));
            LedNameProperty = DependencyProperty.Register("LedName", typeof(string), typeof(MyLed),
                new PropertyMetadata("Led"));

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(MyLed),
                new FrameworkPropertyMetadata(typeof(MyLed)));
        }

        public int LedStatus
        {
            get { return (int)GetValue(LedStatusProperty); }
            set { SetValue(LedStatusProperty, value); }
        }

        /// <summary>
        /// LedName defaults to "Led" and LedStatus to 0 until set or bound.
        /// </summary>
        public string LedName
        {
            get { return (string)GetValue(LedNameProperty); }
            set { SetValue(LedNameProperty, value); }
        }
    }
}
