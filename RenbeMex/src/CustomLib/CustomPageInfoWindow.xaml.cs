using System;
using System.Windows;

namespace RenbeMex.CustomLib
{
    /// <summary>
    /// Edits a user page's name, size and script.
    /// </summary>
    public partial class CustomPageInfoWindow : Window
    {
        private readonly PageManager _manager;

        public CustomPageInfoWindow(PageManager manager)
        {
            InitializeComponent();
            _manager = manager;
            tbWidth.Text = manager.PageWidth.ToString();
            tbHeight.Text = manager.PageHeight.ToString();
        }

        public string Script
        {
            set { tbScript.Text = value; }
        }

        public string PageName
        {
            set { tbPageName.Text = value; }
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _manager.PageName = tbPageName.Text;
                _manager.PageWidth = int.Parse(tbWidth.Text);
                _manager.PageHeight = int.Parse(tbHeight.Text);
                _manager.UpdateProperty();
                _manager.SaveScript(tbScript.Text);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void Run_Click(object sender, RoutedEventArgs e)
        {
            _manager.RunScript(tbScript.Text);
        }
    }
}
