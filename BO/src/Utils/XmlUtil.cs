/*
 * Writes an object to an XML file and reads one back using XmlSerializer. On write the serializer
 * is built for the object's runtime type, and on read for T, so the file's root must match T.
 */
using System.IO;
using System.Xml.Serialization;

namespace BO.Utils
{
    /// <summary>Keeps settings and caches as XML files (XmlSerializer).</summary>
    public static class XmlUtil
    {
        public static void SerializerObjToFile(object obj, string path)
        {
            // File.Create replaces any existing file at path.
            using (var stream = File.Create(path))
            {
                new XmlSerializer(obj.GetType()).Serialize(stream, obj);
            }
        }

        public static T DeserializeFromFile<T>(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }
    }
}
