/*
 * An options window whose button opens the Csv folder under the application's base directory in
 * the shell, creating the folder first if needed.
 */
using CustomCtrlLib.window;
using System;
using System.Windows;
using System.Windows.Controls;

namespace GarvoLor.Windows
{
    /// <summary>
    /// OptionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OptionWindow : CustomWindow
    {
        public OptionWindow()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            string path = AppDomain.CurrentDomain.BaseDirectory+ "Csv\\";
            // CreateDirectory does nothing when the folder already exists, so Process.Start is
            // handed an existing folder either way.
            System.IO.Directory.CreateDirectory(path);
            System.Diagnostics.Process.Start(path);
        }
    }
}
