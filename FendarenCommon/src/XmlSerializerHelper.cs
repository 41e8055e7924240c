using System.IO;
using System.Xml.Serialization;

namespace FendarenCommon
{
    /// <summary>
    /// Saves and loads one object as an XML file.
    /// </summary>
    public static class XmlSerializerHelper
    {
        /// <summary>
        /// Writes obj to path, creating the folder; append false overwrites the file.
        /// </summary>
        public static void Save<T>(T obj, string path, bool append = false)
        {
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            using (StreamWriter writer = new StreamWriter(path, append))
            {
                new XmlSerializer(typeof(T)).Serialize(writer, obj);
            }
        }

        /// <summary>
        /// Reads obj from path; a missing file gives a new T.
        /// </summary>
        public static void Load<T>(out T obj, string path) where T : new()
        {
            if (!File.Exists(path))
            {
                obj = new T();
                return;
            }
            using (StreamReader reader = new StreamReader(path))
            {
                obj = (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
