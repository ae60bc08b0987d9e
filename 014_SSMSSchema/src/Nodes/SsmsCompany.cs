/*
 * Describes a company with its id, its name and the customer codes it owns. It also builds a
 * display label and moves single companies or arrays of them to and from XML.
 */
using WELNETEC.Support;
using SSMS.Schema.Nodes;
using SSMS.Schema.Properties;
using System.Collections.Generic;

namespace SSMS.Schema.Nodes
{
    public class SsmsCompany
    {
        public int Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Builds the label from Name, two spaces, then the resource label and the codes joined by
        /// commas. For Name "North" and codes 5 and 7, the result is "North  (&lt;label&gt;: 5,
        /// 7)".
        /// </summary>
        public string DisplayText => Name + "  (" + Resource.CustomerCodes + ": " + string.Join(", ", CustomerCodes) + ")";

        /// <summary>
        /// Starts as an empty list, so DisplayText shows no codes rather than failing on a new
        /// company.
        /// </summary>
        public List<int> CustomerCodes { get; set; } = new List<int>();


        public static string Serialize(SsmsCompany obj)
        {
            return XmlSerialisationHelper<SsmsCompany>.Serialise(obj);
        }


        public static SsmsCompany Deserialize(string xml)
        {
            return XmlSerialisationHelper<SsmsCompany>.Deserialise(xml);
        }

        public static string SerializeCompanies(SsmsCompany[] obj)
        {
            return XmlSerialisationHelper<SsmsCompany[]>.Serialise(obj);
        }

        public static SsmsCompany[] DeserializeCompanies(string xml)
        {
            // A null from the XML helper becomes an empty array, so callers can iterate without a
            // null check.
            return XmlSerialisationHelper<SsmsCompany[]>.Deserialise(xml) ?? new SsmsCompany[0];
        }
    }
}
