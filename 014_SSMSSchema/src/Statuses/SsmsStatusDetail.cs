/*
 * Holds one status mapping and converts arrays of them to and from XML through
 * XmlSerialisationHelper.
 */
using System;

namespace SSMS.Schema.Statuses
{
    /// <summary>
    /// ResponseCodeMapping
    /// </summary>
    [Serializable]
    public class SsmsStatusDetail
    {
        public StatusType StatusMode { get; set; }
        public int StatusId { get; set; }
        public int StatusCode { get; set; }
        public string StatusDescription { get; set; }

        public static string SerializeStatuses(SsmsStatusDetail[] obj)
        {
            return XmlSerialisationHelper<SsmsStatusDetail[]>.Serialise(obj);
        }

        public static SsmsStatusDetail[] DeserializeStatues(string xml)
        {
            // A null result from Deserialise becomes an empty array, so this method never returns
            // null.
            return XmlSerialisationHelper<SsmsStatusDetail[]>.Deserialise(xml) ?? new SsmsStatusDetail[0];
        }
    }
}
