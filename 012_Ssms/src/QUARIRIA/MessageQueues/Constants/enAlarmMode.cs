using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace QUARIRIA.MessageQueues.Constants
{
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name = "enAlarmMode", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.MessageQueues.Constants")]
    public enum enAlarmMode
    {
        [EnumMemberAttribute()]
        EVENT = 28,

        [EnumMemberAttribute()]
        DISABLED = 48,

        [EnumMemberAttribute()]
        ALARM = 69,
    }
}
