using System.IO;
using System.Xml.Serialization;

namespace FendarenCommon
{
    public static class CopyHelper
    {
        /// <summary>
        /// A deep copy through an XML round trip, so the type needs no [Serializable].
        /// </summary>
        public static T DeepCopy<T>(T obj)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (MemoryStream stream = new MemoryStream())
            {
                serializer.Serialize(stream, obj);
                stream.Position = 0;
                return (T)serializer.Deserialize(stream);
            }
        }
    }
}
