using System.Windows.Controls;

namespace LanviNo
{
    /// <summary>
    /// The message grid of the message views; only ItemsSource is set on it.
    /// </summary>
    public class DsxDataGrid : DataGrid
    {
    }
}
