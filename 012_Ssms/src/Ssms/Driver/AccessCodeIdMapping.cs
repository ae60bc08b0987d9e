using Solrovia.Unison.Driver.Node;
using System;

namespace SSMS.Driver
{
    /// <summary>
    /// Map Unison Access Group Pk values to Access Code ID's in the ssms driver. 
    /// Persisted to the driver instance
    /// </summary>
    public class AccessCodeIdMapping : ReversableMap<Int32, Int32, NullContext>
    {
        public AccessCodeIdMapping(INodeDataProvider serverDataProvider) : base(serverDataProvider, "AccessGroupMap")
        {
        }

        /// <summary>
        /// Returns -1 when the access group has no mapped access code, so callers must treat
        /// negative values as "not mapped" rather than as an id.
        /// </summary>
        public Int32 FindAccesCodeId(Int32 accessGroupPk)
        {
            var result = Find(accessGroupPk);
            return result == null ? -1 : result.Value;
        }
    }
}
