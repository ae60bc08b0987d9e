/*
 * Data contract with three serialized members: a map from integer keys to integer lists, and two
 * timestamps.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WELNETEC.Devices.Reserved
{
    [DataContract]
    public class BlockStatusResponse
    {
        [DataMember]
        public Dictionary<int, List<int>> Status { get; set; }
        [DataMember]
        public DateTime UntilTime { get; set; }
        [DataMember]
        public DateTime HWUntilTime { get; set; }
    }
}
