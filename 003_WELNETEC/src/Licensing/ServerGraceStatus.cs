/*
 * Data-contract record of a server's grace status: its signature, hours left, last check time,
 * device server key and three flags, all serialized; it holds no logic.
 */
using System;
using System.Runtime.Serialization;

namespace WELNETEC.Licensing
{
    [DataContract]
    public class ServerGraceStatus
    {
        [DataMember]
        public string ServerSignature { get; set; }
        [DataMember]
        public int HoursLeft { get; set; }
        [DataMember]
        public DateTime LastCheck { get; set; }
        [DataMember]
        public int DeviceServerPk { get; set; }
        [DataMember]
        public bool IsGraceActive { get; set; }
        [DataMember]
        public bool HasOffence { get; set; }
        [DataMember]
        public bool IsActiveServer { get; set; }
    }
}
