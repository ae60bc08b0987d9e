/*
 * Converts an object of any XmlSerializer-compatible type to an XML string and back, building a
 * new serializer for the generic type on each call.
 */
using System.IO;
using System.Xml.Serialization;

namespace WELNETEC
{
    public static class NodeStatusXmlSerialization
    {
        public static string SerializeToString<T>(T nodes)
        {
            var serializer = new XmlSerializer(typeof(T));
            using(StringWriter textWriter = new StringWriter())
            {
                serializer.Serialize(textWriter, nodes);
                return textWriter.ToString();
            }
        }

        public static T DeserializeToObject<T>(string nodes)
        {
            T result = default;
            var serializer = new XmlSerializer(typeof(T));
            using(StringReader reader = new StringReader(nodes))
            {
                // Malformed XML, or a root element that does not match T, makes Deserialize throw
                // InvalidOperationException.
                result = (T)serializer.Deserialize(reader);
            }
            return result;
        }
    }
}
