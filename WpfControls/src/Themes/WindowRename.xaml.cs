using System.Windows;

namespace WpfControls.Themes
{
    /// <summary>
    /// Asks for a node name; NodeName holds it once the dialog returns true.
    /// </summary>
    public partial class WindowRename : Window
    {
        public WindowRename()
        {
            InitializeComponent();
            tbName.Focus();
        }

        public WindowRename(string title) : this()
        {
            Title = title;
        }

        public string NodeName { get; private set; } = "";

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            NodeName = tbName.Text.Trim();
            DialogResult = true;
        }
    }
}
