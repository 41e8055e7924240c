/*
 * A small modal dialog where the user picks a file path through an open-file dialog or types one,
 * and DocPathInfo exposes that text. The confirm button closes it with DialogResult true, and
 * SettingShow can replace the title label beforehand.
 */
using System.Linq.Expressions;

using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;


using System.Drawing.Imaging;


using Microsoft.Win32;

namespace WpfControls.Themes
{
    /// <summary>
    /// FendarenMessageSelectDoc.xaml 的交互逻辑
    /// </summary>
    public partial class FendarenMessageSelectDoc : Window
    {
        public FendarenMessageSelectDoc()
        {
            InitializeComponent();
            PathInfoText.Text = "";
            this.DataContext = this;

            // Focus goes to the path box so a path can be typed straight away.
            this.PathInfoText.Focus();
        }

        /// <summary>
        /// Reads the text box directly, so after the dialog closes it returns whatever was chosen
        /// or typed, possibly empty.
        /// </summary>
        public string DocPathInfo
        {
            get
            {
                return this.PathInfoText.Text;
            }
        }

        private void SelectDoc_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // ShowDialog returns a nullable bool; only a confirmed choice replaces the path, and
            // cancelling keeps the current text.
            if (openFileDialog.ShowDialog() == true)
            {
                this.PathInfoText.Text = openFileDialog.FileName;
            }
        }

        private void ClearPath_Click(object sender, RoutedEventArgs e)
        {
            this.PathInfoText.Text = "";
        }

        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void DragWindow(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        public void SettingShow(string lablevalue = "")
        {
            // An empty argument, the default, keeps the title from the XAML.
            if (lablevalue != "")
            {
                labeltitle.Content = lablevalue;
            }
        }
    }
}
