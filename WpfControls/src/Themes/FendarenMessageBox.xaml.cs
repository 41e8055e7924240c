/*
 * Modal confirmation window reached through a lazily created static Instance. Show sets owner,
 * caption and message, hides the cancel button for OK-only boxes, runs ShowDialog and maps a true
 * result to OK and anything else to Cancel. Every closing path clears _Instance, because a closed
 * WPF window cannot be shown again, so the next Instance access builds a fresh window.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WpfControls.Themes
{
    /// <summary>
    /// FendarenMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class FendarenMessageBox : Window
    {
        public static FendarenMessageBox Instance
        {
            get
            {
                // Construction errors are swallowed, so Instance returns null when the window
                // cannot be created.
                if (_Instance == null)
                {
                    try
                    {
                        _Instance = new FendarenMessageBox();
                    }
                    catch { }
                }
                return _Instance;
            }
        }

        static FendarenMessageBox _Instance;
        public FendarenMessageBox()
        {
            InitializeComponent();
        }

        private bool _keyOPT;
        /// <summary>
        /// 是否进行键盘操作 
        /// true：启动键盘操作 false：关闭（默认false）
        /// </summary>
        public bool KeyOPT
        {
            get { return _keyOPT; }
            set { _keyOPT = value; }
        }


        public MessageBoxResult Show(object owner, string MessageBoxText, string caption = "确认框", MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.Asterisk)
        {
            // An owner that is not a Window becomes a null Owner through the as cast.
            this.Owner = owner as Window;
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

            if (button == MessageBoxButton.OK)
            {
                // Hidden, not Collapsed, keeps the button's layout space.
                this.CencelBtn.Visibility = Visibility.Hidden;
            }


            this.textBlock1.Text = caption;
            this.content.Text = MessageBoxText;
            bool? returnFromShowDialog = this.ShowDialog();
            // Only a true dialog result, set by YesButton_Click, yields OK; CloseWindow's false
            // and a null result both map to Cancel.
            if (returnFromShowDialog.GetValueOrDefault() && returnFromShowDialog.HasValue)
                return MessageBoxResult.OK;
            else
                return MessageBoxResult.Cancel;
        }

        //拖动整个窗体
        private void DragWindow(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void CloseWindow(object sender, RoutedEventArgs args)
        {
            // Setting DialogResult on a modal window closes it and makes ShowDialog return false.
            this.DialogResult = false;
            this.Close();
            FendarenMessageBox._Instance = null;
        }



        /// <summary>
        /// yes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            this.Close();
            FendarenMessageBox._Instance = null;
        }
        /// <summary>
        /// However the box is closed, the next Show makes a new one.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            // OnClosing runs for every close, so Instance is reset even when the box is closed
            // another way.
            FendarenMessageBox._Instance = null;
        }
    }
}
