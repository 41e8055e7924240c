/*
 * Declares a public class whose only member is an empty constructor.
 */
namespace WpfClassLibrary
{
    public class Class1
    {
        public Class1()
        {
        }
    }
}
