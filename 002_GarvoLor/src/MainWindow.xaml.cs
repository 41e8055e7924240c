using System.Windows;
using GarvoLor.ViewModel;

namespace GarvoLor
{
    /// <summary>
    /// The program's main window.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            DataContext = ViewModelLocator.MainStatic;
        }
    }
}
