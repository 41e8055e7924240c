/*
 * An application exception whose message-only constructor also logs the message through
 * ExceptionRecord.
 */
using System;

namespace ExceptionRecords
{
    public class PayOverflowException : ApplicationException
    {
        public PayOverflowException(string message) : base(message) { ExceptionRecord.RecordException(new Exception(message)); }
        /// <summary>
        /// The other two constructors log nothing.
        /// </summary>
        public PayOverflowException(string message, Exception inner) : base(message, inner) { }
        public PayOverflowException() { }
    }
}
