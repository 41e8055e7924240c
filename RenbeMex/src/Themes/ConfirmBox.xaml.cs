/*
 * Code-behind for a WPF window; its constructor only builds the content declared in the matching
 * XAML through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace RenbeMex.Themes
{
    /// <summary>
    /// ConfirmBox.xaml の相互作用ロジック
    /// </summary>
    public partial class ConfirmBox : Window
    {
        public ConfirmBox()
        {
            InitializeComponent();
        }
    }
}
