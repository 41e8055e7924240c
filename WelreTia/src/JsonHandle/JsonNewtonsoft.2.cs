/*
 * Extension methods that turn any object into JSON text and turn JSON text back into a typed
 * object with Newtonsoft.Json. Failures when reading JSON are logged through ExceptionRecord
 * instead of being thrown.
 */
using ExceptionRecords;
using Newtonsoft.Json;
using System;

namespace WelreTia.JsonHandle
{
    /// <summary>
    /// 描述:Json扩展类【需要Newtonsoft.Json.dll】
    /// </summary>
    public static class JsonNewtonsoft
    {
        /// <summary>
        /// T转Json字符串
        /// </summary>
        /// <returns>The JSON.</returns>
        public static string ToJSON(this object o)
        {
            // A null object gives back null rather than the text "null" that JsonConvert would
            // produce.
            if (o == null)
            {
                return null;
            }
            return JsonConvert.SerializeObject(o);
        }
        /// <summary>
        /// 字符串转T
        /// </summary>
        /// <returns>The json.</returns>
        /// <param name="input">Input.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public static T FromJSON<T>(this string input)
        {
            try
            {
                T t = JsonConvert.DeserializeObject<T>(input);
                return t;
            }
            catch (Exception ex)
            {
                // Any parse failure, including null input, is recorded and default(T) is returned,
                // so callers must check the result instead of catching an exception.
                ExceptionRecord.RecordException(ex);
                return default(T);
            }
        }
    }
}
