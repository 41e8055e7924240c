/*
 * A CheckBox subclass whose empty constructor adds nothing, so the base control supplies all
 * behaviour.
 */
using System.Windows.Controls;

namespace GarvoLor
{
    public class CheckBox1 : CheckBox
    {
        public CheckBox1()
        {
        }
    }
}
