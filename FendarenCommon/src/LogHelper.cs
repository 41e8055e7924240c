using System;
using System.IO;

namespace FendarenCommon
{
    /// <summary>
    /// Appends time-stamped lines to one log file. It runs in type initializers and crash
    /// handlers, so it never throws.
    /// </summary>
    public class LogHelper
    {
        private readonly string _path;
        private readonly object _lock = new object();

        public LogHelper(string path)
        {
            _path = path;
        }

        public void WriteLine(string text)
        {
            try
            {
                lock (_lock)
                {
                    string dir = Path.GetDirectoryName(_path);
                    if (!string.IsNullOrEmpty(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                    File.AppendAllText(_path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + text + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
