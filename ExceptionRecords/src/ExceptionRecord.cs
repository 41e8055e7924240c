/*
 * Appends a timestamped entry to Log\exceptionLog.log under the application's base directory:
 * either the exception's message and stack trace, or a separator line when no exception is given.
 */
using System;
using System.IO;
using System.Text;

namespace ExceptionRecords
{
    /// <summary>
    /// 异常记录-记录系统异常,写入系统相应的log文件中
    /// </summary>
    public class ExceptionRecord
    {
        /// <summary>
        /// 记录异常信息
        /// </summary>
        /// <param name="e">错误信息</param>
        public static void RecordException(Exception e = null)
        {
            // Failures such as a locked file are swallowed, so logging
            // never throws.
            try
            {
                //在应用程序目录中建立用于保存出错信息的文件
                string strDebug = AppDomain.CurrentDomain.BaseDirectory + "Log\\exceptionLog.log";
                // An existing folder is left as is, and creating it here lets the first write
                // succeed.
                Directory.CreateDirectory(Path.GetDirectoryName(strDebug));
                // Passing true appends to the file instead of overwriting it.
                using (StreamWriter writer = new StreamWriter(strDebug, true, Encoding.Default))
                {
                    if (e == null)
                    {
                        writer.WriteLine("===================================" + DateTime.Now + "===================================\r\n");
                    }
                    else
                    {
                        // An exception that was never thrown, as in PayOverflowException, has a
                        // null StackTrace, so "null" is written instead.
                        writer.WriteLine(DateTime.Now + "\r\n【异常信息：" + e.Message + "】\r\n【异常位置：" + (e.StackTrace == null ? "null" : e.StackTrace.TrimStart(' ')) + "】\r\n");
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
