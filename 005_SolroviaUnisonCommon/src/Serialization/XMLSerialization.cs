/*
 * Turns an object into XML text and back with a DataContractSerializer built for the given type.
 * It reads and writes through XmlWriter and XmlReader, which are created from the caller's
 * optional settings.
 */
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

namespace Solrovia.Unison.Common.Serialization;

/// <summary>
/// Data-contract XML serialization, for the types XmlSerializer can't handle (data contracts,
/// dictionaries).
/// </summary>
public static class XMLSerialization
{
   public static string Serialize(Type type, object pObject, XmlWriterSettings? writerSettings)
   {
      var output = new StringBuilder();
      // The writer is disposed before the builder is read, which flushes the last of the XML into
      // it.
      using (var writer = XmlWriter.Create(output, writerSettings))
      {
         new DataContractSerializer(type).WriteObject(writer, pObject);
      }
      return output.ToString();
   }

   public static object Deserialize(Type type, string strData, XmlReaderSettings? readerSettings)
   {
      using var reader = XmlReader.Create(new StringReader(strData), readerSettings);
      return new DataContractSerializer(type).ReadObject(reader);
   }
}
