/*
 * Per-server grace record, serialized inside GraceStatus.Servers and keyed by server signature;
 * entries created there start with 720 hours and a LastCheck 61 minutes back.
 */
namespace Solrovia.Unison.Driver.Core.Licensing
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    class ServerGraceStatus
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
