/*
 * Holds the options for a user access import together with a list of progress lines. Its static
 * helpers turn that list into XML text and back using XmlSerializer.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace SSMS.Schema.Commands
{
    public class ImportUserAccess
    {
        public bool IncludeInactiveCards { get; set; }

        public List<string> Progress { get; set; }

        /// <summary>
        /// Gives an empty string for null, for any object that is not a List&lt;string&gt;, and for
        /// an empty list. Otherwise it returns the list's XML.
        /// </summary>
        public static string SerialiseProgress(object data)
        {
            if(data == null)            
                return string.Empty;
            

            var progress = data as List<string>;
            if (progress == null || !progress.Any()) 
                return string.Empty;

            var xmlserialiser = new XmlSerializer(typeof(List<string>));
            using (var sw = new StringWriter())
            {
                xmlserialiser.Serialize(sw, progress);
                return sw.ToString();
            }
        }

        /// <summary>
        /// Blank or whitespace input gives null. Any exception during parsing is caught and also
        /// gives null, so a caller cannot tell bad XML apart from no data.
        /// </summary>
        public static object DeserialiseProgress(string data)
        {
            if(string.IsNullOrWhiteSpace(data))
                return null;

            try
            {
                var xmlserialiser = new XmlSerializer(typeof(List<string>));
                using (var sr = new StringReader(data))
                {
                    return xmlserialiser.Deserialize(sr);
                }
            }
            catch
            {
                return null;
            }
        }
    }
}
