using System.Windows;

namespace ApplicationWDemo
{
    /// <summary>
    /// The CT01B connection program.
    /// </summary>
    public partial class App : Application
    {
    }
}
