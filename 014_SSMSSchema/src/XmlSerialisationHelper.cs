/*
 * Wraps XmlSerializer for a reference type T and builds a new serializer on each call. Serialise
 * returns string.Empty for null. Deserialise returns null for null or empty text and also for any
 * input whose deserialization throws, so a null result can mean either no XML or unreadable XML.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace SSMS.Schema
{
    public static class XmlSerialisationHelper<T> where T : class
    {
        public static string Serialise(T obj)
        {
            if (obj == null)
            {
                return string.Empty;
            }

            //serialize
            var xs = new XmlSerializer(typeof(T));
            // StringWriter reports UTF-16, so the XML declaration in the returned string names
            // utf-16 encoding.
            using (var textWriter = new StringWriter())
            {
                xs.Serialize(textWriter, obj);
                return textWriter.ToString();
            }
        }

        public static T Deserialise(string objXml)
        {
            if (string.IsNullOrEmpty(objXml))
            {
                return default(T);
            }

            //deserialize
            var xs = new XmlSerializer(typeof(T));
            using (var textReader = new StringReader(objXml))
            {
                try
                {
                    var deserializedObject = (T)xs.Deserialize(textReader);
                    return deserializedObject;
                }
                catch (Exception)
                {
                    //ignored, wont remove exceptions in deserialisation
                    return default(T);
                }
            }
        }
    }
}
