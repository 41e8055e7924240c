using System;
using System.Windows;
using System.Windows.Controls;

namespace RenbeMex.CustomLib
{
    /// <summary>
    /// Edits the name, text and position of the control picked on a user page.
    /// </summary>
    public partial class PropertyWindow : Window
    {
        private FrameworkElement _control;
        private readonly PageManager _manager;

        public PropertyWindow()
        {
            InitializeComponent();
        }

        public PropertyWindow(FrameworkElement control, PageManager manager) : this()
        {
            _manager = manager;
            Control = control;
        }

        public FrameworkElement Control
        {
            set
            {
                _control = value;
                Update();
            }
        }

        /// <summary>
        /// Shows the control as it is now.
        /// </summary>
        public void Update()
        {
            if (_control == null) return;
            tbName.Text = _control.Name;
            tbText.Text = _control is TextBox ? ((TextBox)_control).Text : (_control as ContentControl)?.Content as string ?? "";
            tbLeft.Text = Canvas.GetLeft(_control).ToString();
            tbTop.Text = Canvas.GetTop(_control).ToString();
            tbWidth.Text = _control.Width.ToString();
            tbHeight.Text = _control.Height.ToString();
        }

        public void SwitchEditing(bool editing)
        {
            btnApply.IsEnabled = editing;
            btnDelete.IsEnabled = editing;
        }

        private void Apply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _manager.RenameControl(_control.Name, tbName.Text);
                if (_control is TextBox)
                    ((TextBox)_control).Text = tbText.Text;
                else if (_control is ContentControl && ((ContentControl)_control).Content is string)
                    ((ContentControl)_control).Content = tbText.Text;
                Canvas.SetLeft(_control, double.Parse(tbLeft.Text));
                Canvas.SetTop(_control, double.Parse(tbTop.Text));
                _control.Width = double.Parse(tbWidth.Text);
                _control.Height = double.Parse(tbHeight.Text);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            Update();
        }

        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            _manager.RemoveControl(_control);
            Close();
        }
    }
}
