/*
 * Appends a timestamped entry to a log file under the application base directory: the exception's
 * message and stack trace, or a separator line when no exception is given.
 */
using System;
using System.Text;
using System.IO;


namespace ExceptionRecords
{
    /// <summary>
    /// 异常记录
    /// </summary>
    public class ExceptionRecord
    {
        /// <summary>
        /// 写日志的方法
        /// </summary>
        /// <param name="e">异常类</param>
        public static void RecordException(Exception e = null)
        {
            // Any failure while logging is swallowed, so callers never see an exception from here.
            try
            { 
            //判断是否存在该文件夹     
            if (Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "/Log") == false)
            {
                //不存在，就创建          
                Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "/Log");
            }
            string path = AppDomain.CurrentDomain.BaseDirectory+@"Log\exceptionLog.log";
            // The true argument appends to the file, creating it when it does not exist.
            using (StreamWriter sw = new StreamWriter(path, true, Encoding.Default))
            {
                if (e == null)
                {
                    sw.WriteLine("===================================" + DateTime.Now + "===================================" + "\r\n");
                }
                else
                {
                    // An exception that was constructed but never thrown has a null StackTrace, so
                    // "null" is written.
                    sw.WriteLine(DateTime.Now + "\r\n" + "【异常信息："+e.Message + "】" + "\r\n" + "【异常位置："+(e.StackTrace?.TrimStart(' ') ?? "null") + "】\r\n");
                }
            }
            }
            catch(Exception)
            {
            }
        }

    }
}
