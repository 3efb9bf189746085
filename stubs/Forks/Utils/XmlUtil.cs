// Stand-in for Forks.Utils.XmlUtil: readers of the framework's XML files.
using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace Forks.Utils {

    public static class XmlUtil {

        public static XmlReaderSettings GetDefaultReaderSettings() {
            return new XmlReaderSettings { IgnoreComments = true, IgnoreWhitespace = true, IgnoreProcessingInstructions = true };
        }

        /// <summary>A reader of <paramref name="stream"/> that validates it against the schema in <paramref name="schema"/>.</summary>
        public static XmlReader CreateReaderWithSchema(Stream stream, Stream schema) {
            var settings = GetDefaultReaderSettings();
            settings.Schemas.Add(XmlSchema.Read(schema, null));
            settings.ValidationType = ValidationType.Schema;
            return XmlReader.Create(stream, settings);
        }
    }
}
