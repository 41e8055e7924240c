/*
 * Modal window for picking one document path. The text box starts empty and focused, a browse
 * button fills it from a standard open-file dialog, a clear button empties it, and confirming sets
 * DialogResult true. Callers read the chosen path through DocPathInfo after ShowDialog returns,
 * and may call SettingShow beforehand to replace the title label.
 */
using System.Windows;

namespace WpfControls.Themes
{
    /// <summary>
    /// 文件选择框
    /// </summary>
    public partial class FendarenMessageSelectDoc : Window
    {
        public FendarenMessageSelectDoc()
        {
            InitializeComponent();
            PathInfoText.Text = "";
            // The window is its own data context, so markup bindings resolve against this window's
            // properties.
            this.DataContext = this;
            PathInfoText.Focus();
        }

        public string DocPathInfo
        {
            get
            {
                return PathInfoText.Text;
            }
        }

        /// <summary>
        /// 选择文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectDoc_Click(object sender, RoutedEventArgs e)
        {
            //open dialog
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            // ShowDialog returns a nullable bool; cancelling gives false, leaving any previously
            // shown path unchanged.
            if (dialog.ShowDialog() == true)
            {
                PathInfoText.Text = dialog.FileName;
            }

        }

        /// <summary>
        /// 清空路径显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClearPath_Click(object sender, RoutedEventArgs e)
        {
            PathInfoText.Text = "";
        }

        /// <summary>
        /// 确认按键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
           
            this.DialogResult = true ;
            Close();
        }

        /// <summary>
        /// 窗体拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DragWindow(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DragMove();
           
        }

        public void SettingShow(string lablevalue = "")
        {
            // An empty or omitted argument keeps the existing title text.
            if (lablevalue != "")
                labeltitle.Content = lablevalue;
      
        }
    }
}
