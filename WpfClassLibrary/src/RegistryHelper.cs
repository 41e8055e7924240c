/*
 * Reports whether a registry key exists under HKEY_LOCAL_MACHINE\SOFTWARE by joining the path
 * segments with backslashes and trying to open that key.
 */
using System.Collections.Generic;
using Microsoft.Win32;

namespace WpfClassLibrary
{
    /// <summary>
    /// 注册表操作
    /// </summary>
    public class RegistryHelper
    {
        /// <summary>
        /// Whether the key HKLM\SOFTWARE\keyPath[0]\keyPath[1]\… exists.
        /// </summary>
        public static bool IsRegisted(List<string> keyPath)
        {
            // Example: a list of "A" and "B" opens SOFTWARE\A\B.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\" + string.Join("\\", keyPath)))
            {
                // OpenSubKey returns null when the key is missing.
                return key != null;
            }
        }
    }
}
