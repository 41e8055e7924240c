// Stand-in for the CustomCtrlLib control library, which is not here: CustomWindow is a plain
// Window with none of the library's own frame or drawing.
using System.Windows;

namespace CustomCtrlLib.window
{
    public class CustomWindow : Window
    {
    }
}
