using System;

namespace ExceptionRecords
{
    /// <summary>
    /// 自定义异常类
    /// </summary>
    public class PayOverflowException : ApplicationException
    {
        /// <summary>
        /// 构造函数
        /// <param name="message">异常信息</param>
        /// </summary>
        public PayOverflowException(string message) : base(message)
        {
            // Logs when constructed, whether or not it is thrown. The wrapper is never thrown, so
            // its location logs as "null". Only this constructor logs.
            ExceptionRecord.RecordException(new Exception(message));
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="message">异常信息</param>
        /// <param name="inner">内部异常</param>
        public PayOverflowException(string message, Exception inner) : base(message, inner)
        {

        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public PayOverflowException() : base()
        {

        }
    }
}
