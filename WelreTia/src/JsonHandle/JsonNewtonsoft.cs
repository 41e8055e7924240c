/*
 * JSON extension methods built on Newtonsoft.Json, where null becomes null JSON text and a failed
 * parse is recorded and yields default(T).
 */
using ExceptionRecords;
using Newtonsoft.Json;
using System;

namespace WelreTia.JsonHandle
{
    public static class JsonNewtonsoft
    {
        public static string ToJSON(this object o)
        {
            if (o == null) return null;
            return JsonConvert.SerializeObject(o);
        }
        /// <summary>
        /// Parse errors never reach the caller, so a default result cannot be told apart from a
        /// failed parse.
        /// </summary>
        public static T FromJSON<T>(this string input)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(input);
            }
            catch (Exception ex)
            {
                ExceptionRecord.RecordException(ex);
                return default(T);
            }
        }
    }
}
