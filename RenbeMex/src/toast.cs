/*
 * Shows a short message either as a notice that closes itself or as a modal dialog with optional
 * confirm and cancel buttons. The result of the dialog is returned.
 */
using System.Windows;
using System.Windows.Controls;

namespace RenbeMex
{
    /// <summary>
    /// toast.xaml 的交互逻辑
    /// </summary>
    public partial class Toast : Window
    {
        public Toast()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Toast方法
        /// </summary>
        /// <param name="txt">显示文字</param>
        /// <param name="isconform">是否有确定按钮</param>
        /// <param name="iscancel">是否有取消按钮</param>
        /// <param name="ispbar">是否有进度条</param>
        /// <returns></returns>
        public bool? Show(string txt, bool isconform = false, bool iscancel = false, bool ispbar = false)
        {
            tb.Text = txt;
            conform.Visibility = isconform ? Visibility.Visible : Visibility.Collapsed;
            cancel.Visibility = iscancel ? Visibility.Visible : Visibility.Collapsed;

            // With no buttons and no progress bar the window is non-modal. A background thread
            // waits 1.5 seconds and then closes it through the Dispatcher, because Close must run
            // on the window's thread.
            if (!iscancel && !isconform && !ispbar)
            {
                System.Threading.Thread thread = new System.Threading.Thread(() =>
                {
                    System.Threading.Thread.Sleep(1500);
                    Dispatcher.Invoke(()=>
                    {
                        Close();
                    }); 
                });
                Show();
                thread.Start();
            }
            else
            {
                // Any button or progress bar makes the call modal. The flag for the progress bar
                // only chooses this path.
                ShowDialog();
            }
            // On the self-closing path this is read right after Show, so it is null. On the modal
            // path it holds what a button set.
            return this.DialogResult;
        }
        //点击确定
        private void conform_Click(object sender, RoutedEventArgs e)
        {
            // In WPF, setting DialogResult closes a modal window, so ShowDialog returns with this
            // value.
            this.DialogResult = true;
        }
        //点击取消
        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
