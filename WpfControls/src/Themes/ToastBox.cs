/*
 * Builds a borderless, transparent window holding a dark rounded panel with the text, shows it
 * without taking focus, and closes it from a dispatcher timer after ms milliseconds; each call
 * makes its own window and timer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace WpfControls.Themes
{
    /// <summary>
    /// A short notice over a window that closes by itself.
    /// </summary>
    public class ToastBox
    {
        public static readonly ToastBox Instance = new ToastBox();

        /// <summary>
        /// Shows text centred over owner for ms milliseconds.
        /// </summary>
        public void Show1(string text, Window owner, Brush foreground, int ms, double fontSize, double opacity)
        {
            // An opacity above 1 is cut to 1; with no owner, the notice is centred on the screen.
            Window toast = new Window
            {
                WindowStyle = WindowStyle.None,
                AllowsTransparency = true,
                Background = Brushes.Transparent,
                ShowInTaskbar = false,
                ShowActivated = false,
                SizeToContent = SizeToContent.WidthAndHeight,
                Owner = owner,
                WindowStartupLocation = owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen,
                Opacity = Math.Min(opacity, 1),
                Content = new Border
                {
                    Background = new SolidColorBrush(Color.FromArgb(200, 45, 45, 48)),
                    CornerRadius = new CornerRadius(5),
                    Padding = new Thickness(20, 10, 20, 10),
                    Child = new TextBlock { Text = text, Foreground = foreground, FontSize = fontSize },
                },
            };
            // The timer belongs to the calling thread's dispatcher, so Tick fires only on a UI
            // thread that keeps pumping messages.
            DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(ms) };
            timer.Tick += (s, e) =>
            {
                // Stopping first makes Tick run once, so the window is closed only once.
                timer.Stop();
                toast.Close();
            };
            toast.Show();
            // Starting after Show makes ms count from when the notice appears; for example, 2000
            // keeps it up about two seconds.
            timer.Start();
        }
    }
}
