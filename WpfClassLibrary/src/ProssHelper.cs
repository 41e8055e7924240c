/*
 * Finds and ends processes by name using the list from Process.GetProcesses, and exposes the
 * current process. KillPross ends every name match, every match except one id, or only the match
 * with one id, depending on its arguments. FindFirst returns the first name match or null. Both
 * methods pass any exception to ExceptionRecord.RecordException instead of letting it escape.
 */
using ExceptionRecords;
using System;
using System.Diagnostics;

namespace WpfClassLibrary
{
    /// <summary>
    /// 进程操作类
    /// </summary>
    public class ProssHelper
    {
        /// <summary>
        /// Each read calls Process.GetCurrentProcess and returns that new Process object; the
        /// setter does nothing.
        /// </summary>
        public static Process CurrentPro
        {
            get { return Process.GetCurrentProcess(); }
            private set { }
        }

        /// <summary>
        /// 杀掉特定名称的进程
        /// </summary>
        /// <param name="proname">进程名</param>
        /// <param name="proid">进程ID，如果值为-1则杀掉名称匹配的所有进程，否则名称及ID均匹配才会杀掉</param>
        /// <param name="IsBesides">true代表杀掉不等指定ID进程，false代表杀掉指定ID进程</param>
        public static void KillPross(string proname,int proid=-1,bool IsBesides=true)
        {
            try
            {
                Process[] processes = Process.GetProcesses();  //获得使用运行程序数组
                foreach (Process pro in processes)    //遍历数组
                {
                    // ProcessName has no ".exe" extension and == is case-sensitive, so pass
                    // "notepad", not "Notepad.exe".
                    if (pro.ProcessName == proname)  //判断进程名称
                    {
                        if (proid==-1)       //未指定ID则杀掉所有匹配名称的进程
                        {
                            pro.Kill();
                            
                        }
                        else
                        {
                            if(IsBesides)    //杀掉非该ID，其余同名进程
                            {
                                // For example, KillPross("app", ProssHelper.CurrentPro.Id) ends
                                // every other "app" instance and keeps the caller running.
                                if (pro.Id != proid) 
                                {
                                    pro.Kill();  
                                }
                            }
                            else           //杀掉指定ID进程
                            {
                                if (pro.Id == proid)  
                                {
                                    pro.Kill();
                                    // Process ids are unique among running processes, so there is
                                    // nothing more to find after this match.
                                    break;  //杀掉后退出
                                }
                            }
                           
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // An exception from any Kill ends the loop, so matching processes later in the
                // array are left running.
                ExceptionRecord.RecordException(ex);
            }
            
        }


        /// <summary>
        /// 根据进程名找到第一个匹配的进程对象
        /// </summary>
        /// <param name="proname">进程名称</param>
        /// <returns>第一个匹配的进程</returns>
        public static Process FindFirst (string proname)
        {
            try
            {
                Process[] processes = Process.GetProcesses();
                foreach (Process pro in processes)
                {
                    if (pro.ProcessName == proname)
                    {
                        // The process list has no defined order, so when several processes share
                        // the name, which one is returned is not controlled here.
                        return pro;
                    }
                }
                //未找到
                return null;
            }
            catch (Exception e)
            {
                ExceptionRecord.RecordException(e);
                return null;
            }
        }
    }
}
