// Stand-in for the LiveCharts.Wpf chart library, which no registry here serves: the chart is an
// empty control and draws nothing.
using System.Collections.Generic;
using System.Windows.Controls;

namespace LiveCharts
{
    /// <summary>
    /// The series a chart shows.
    /// </summary>
    public class SeriesCollection : List<object>
    {
    }
}

namespace LiveCharts.Wpf
{
    public class CartesianChart : Control
    {
    }
}
