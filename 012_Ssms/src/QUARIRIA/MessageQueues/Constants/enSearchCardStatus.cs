using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace QUARIRIA.MessageQueues.Constants
{
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name = "enSearchCardStatus", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.MessageQueues.Constants")]
    public enum enSearchCardStatus
    {
        [EnumMemberAttribute()]
        All,

        [EnumMemberAttribute()]
        Active,

        [EnumMemberAttribute()]
        Inactive,

        [EnumMemberAttribute()]
        ForcedInactive,

        [EnumMemberAttribute()]
        Expired,

        [EnumMemberAttribute()]
        Lost,

        [EnumMemberAttribute()]
        NotIssued,

        [EnumMemberAttribute()]
        VisitorActive,

        [EnumMemberAttribute()]
        VisitorClosed,

        [EnumMemberAttribute()]
        VisitorPending,
    }
}
