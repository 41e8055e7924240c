using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Tests
{
    /// <summary>
    /// xunit's AppDomain has a base directory without the trailing separator that a program's own
    /// domain has, and the code appends file names to it directly: give it the separator (Mono
    /// keeps the setup in SetupInformationNoCopy).
    /// </summary>
    internal static class AppBase
    {
        [ModuleInitializer]
        internal static void Init()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            PropertyInfo setup = typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance);
            if (!dir.EndsWith(Path.DirectorySeparatorChar.ToString()) && setup != null)
            {
                ((AppDomainSetup)setup.GetValue(AppDomain.CurrentDomain)).ApplicationBase = dir + Path.DirectorySeparatorChar;
            }
        }
    }
}

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
