/*
 * Checks whether a device driver is installed by passing a fixed sequence of registry key names to
 * RegistryHelper.IsRegisted, and runs a bundled driver installer from the application folder.
 * LoadDriverList only queries, and it rethrows any exception to its caller. driverInstall blocks
 * the calling thread until the installer process exits.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace WpfClassLibrary
{
    /// <summary>
    /// Load Driver file
    /// </summary>
    public class LoadDriver
    {
        /// <summary>
        /// 返回值true：有相关驱动；false其他
        /// </summary>
        public static bool LoadDriverList()
        {
            bool ret = false;

            try
            {
                //检查特定CAN盒子的驱动程序是否已经安装
                List<string> regKeys = new List<string>();
                // The key names are passed in this order, and IsRegisted's answer is returned
                // unchanged.
                regKeys.Add("WOW6432Node");
                regKeys.Add("Microsoft");
                regKeys.Add("Windows");
                regKeys.Add("CurrentVersion");
                regKeys.Add("Uninstall");
                regKeys.Add("SlABCOMM&10C4&EA60");

                ret = RegistryHelper.IsRegisted(regKeys);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return ret;
        }

        /// <summary>
        /// 驱动配置，如无则配置处理
        /// </summary>
        public static void driverInstall()
        {
            // The path is resolved against the application's base directory rather than the
            // working directory. Process.Start throws if the installer is not there.
            string filebaseDir = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"DeviceDriver\CP2102_USB_to_UART_Bridge_Controller驱动\USB驱动");
            string exePath = System.IO.Path.Combine(filebaseDir, @"CP210xVCPInstaller.exe");

            Process proInspectService = new Process();
            proInspectService.StartInfo.UseShellExecute = false;
            proInspectService.StartInfo.CreateNoWindow = true;
            proInspectService.StartInfo.RedirectStandardOutput = true;
            proInspectService.StartInfo.RedirectStandardError = true;
            proInspectService.StartInfo.FileName = exePath;

            proInspectService.Start();

            // Waits with no timeout, so this returns only after the installer exits; the exit code
            // is not read.
            proInspectService.WaitForExit();

            proInspectService.Dispose();


        }
    }
}
