/*
 * Reads one numeric field from an XML property bag. It finds the first KeyPair element in the
 * urn:XMLPropertyBag namespace whose key attribute equals the field ID and parses its value
 * attribute as an unsigned base-10 integer. Blank input, no matching key, a blank value or text
 * that fails to parse all return null. Malformed XML, or a key attribute that is not an integer,
 * throws instead.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace SSMS.Driver.Protocol.DataConnect.Shared
{
    public static class XmlPropertyBagParser
    {
        private const string XmlNs = "urn:XMLPropertyBag";

        public static ulong? ReadNumber(string xml, int fieldId)
        {
            if (string.IsNullOrWhiteSpace(xml))
            {
                return null;
            }

            var doc = XDocument.Parse(xml);
            XNamespace ns = XmlNs;

            // find: <KeyPair key="..." value="..." />
            var kp = doc.Descendants(ns + "KeyPair")
                        .FirstOrDefault(x => (int?)x.Attribute("key") == fieldId);

            if (kp == null)
            {
                return null;
            }

            var valueString = kp.Attribute("value")?.Value;
            if (string.IsNullOrWhiteSpace(valueString))
            {
                return null;
            }

            // Always parse as base-10 numeric text
            if (ulong.TryParse(valueString, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number))
            {
                // Example: "1234" returns 1234, while "-5" and "12.0" fail to parse and fall
                // through to null.
                return number;
            }

            return null;
        }
    }
}
