using System.Linq;
using System.Text;
using System.Xml;

namespace Solrovia.Unison.Driver.Migration.Engine
{
    /// <summary>
    /// Provides extension methods to sanitise the xml value that new to be serialized.
    /// </summary>
    static class XmlSanitiserExtensions
    {
        /// <summary>
        /// Returns a sanitised version of the supplied string value, by removing invalid characters.
        /// </summary>
        /// <param name="source">The source value.</param>
        public static string SanitisedValue(this string source)
        {
            // Removes trailing newline characters first, then trailing carriage returns. A value
            // ending in "\r\n" is stripped completely, but one ending in "\n\r" keeps its final
            // newline.
            var tempVal = source.TrimEnd('\n').TrimEnd('\r');

            // Try and parse this value as is
            try
            {
                // Throws on the first character that is not a valid XML character, which sends the
                // value to the scrubbing path below.
                XmlConvert.VerifyXmlChars(tempVal);

                return tempVal;
            }
            catch
            {
                // Actual serialised value is broken so scrub the value
                var value = new StringBuilder();
               
                // The prefix marks the value as altered, so a scrubbed value never equals the
                // stored one, even when only one character was dropped.
                value.Append("SANITISED: ");

                foreach (var character in tempVal.Where(XmlConvert.IsXmlChar))
                {
                    value.Append(character);
                }

                return value.ToString();
            }
        }
    }
}
