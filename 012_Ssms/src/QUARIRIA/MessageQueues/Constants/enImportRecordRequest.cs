using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace QUARIRIA.MessageQueues.Constants
{
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name = "enImportRecordRequest", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.MessageQueues.Constants")]
    public enum enImportRecordRequest
    {
        [EnumMemberAttribute()]
        AddCard,

        [EnumMemberAttribute()]
        ModifyCard,

        [EnumMemberAttribute()]
        MakeCardInactive,

        [EnumMemberAttribute()]
        ModifyCardAccessRights,

        [EnumMemberAttribute()]
        RemoveCardAccessRights,

        [EnumMemberAttribute()]
        MakeCardActive,

        [EnumMemberAttribute()]
        RemoveCardSingleAccessRight,

        [EnumMemberAttribute()]
        ModifyAdvanced1AccessRights,

        [EnumMemberAttribute()]
        ModifyAdvanced2AccessRights,

        [EnumMemberAttribute()]
        ModifyAdvanced3AccessRights,

        [EnumMemberAttribute()]
        ModifyAdvanced4AccessRights,

        [EnumMemberAttribute()]
        ModifyAdvanced5AccessRights,

        [EnumMemberAttribute()]
        ModifyAdvanced6AccessRights,

        [EnumMemberAttribute()]
        ModifyAdvanced7AccessRights,

        [EnumMemberAttribute()]
        ModifyAdvanced8AccessRights,

        [EnumMemberAttribute()]
        ModifyAdvanced9AccessRights,

        [EnumMemberAttribute()]
        ModifyAdvanced10AccessRights,

        [EnumMemberAttribute()]
        ModifyAdvanced11AccessRights,

        [EnumMemberAttribute()]
        ModifyAdvanced12AccessRights,

        [EnumMemberAttribute()]
        ModifyAdvanced13AccessRights,

        [EnumMemberAttribute()]
        ModifyAdvanced14AccessRights,

        [EnumMemberAttribute()]
        ModifyAdvanced15AccessRights,

        [EnumMemberAttribute()]
        ModifyAdvanced16AccessRights,

        [EnumMemberAttribute()]
        ModifyCardUsageRemaining,

        [EnumMemberAttribute()]
        VisitorSignInOut,

        [EnumMemberAttribute()]
        VisitorClose,

        [EnumMemberAttribute()]
        DeleteTheCard = 42,

        [EnumMemberAttribute()]
        RemoveAllThenAddCardNormalAccessRights,

        [EnumMemberAttribute()]
        RemoveAllThenAddCardAdvanced1AccessRights,

        [EnumMemberAttribute()]
        RemoveAllThenAddCardAdvanced2AccessRights,

        [EnumMemberAttribute()]
        RemoveAllThenAddCardAdvanced3AccessRights,

        [EnumMemberAttribute()]
        RemoveAllThenAddCardAdvanced4AccessRights,

        [EnumMemberAttribute()]
        RemoveAllThenAddCardAdvanced5AccessRights,

        [EnumMemberAttribute()]
        RemoveAllThenAddCardAdvanced6AccessRights,

        [EnumMemberAttribute()]
        RemoveAllThenAddCardAdvanced7AccessRights,

        [EnumMemberAttribute()]
        RemoveAllThenAddCardAdvanced8AccessRights,

        [EnumMemberAttribute()]
        RemoveAllThenAddCardAdvanced9AccessRights,

        [EnumMemberAttribute()]
        RemoveAllThenAddCardAdvanced10AccessRights,

        [EnumMemberAttribute()]
        RemoveAllThenAddCardAdvanced11AccessRights,

        [EnumMemberAttribute()]
        RemoveAllThenAddCardAdvanced12AccessRights,

        [EnumMemberAttribute()]
        RemoveAllThenAddCardAdvanced13AccessRights,

        [EnumMemberAttribute()]
        RemoveAllThenAddCardAdvanced14AccessRights,

        [EnumMemberAttribute()]
        RemoveAllThenAddCardAdvanced15AccessRights,

        [EnumMemberAttribute()]
        RemoveAllThenAddCardAdvanced16AccessRights,

        [EnumMemberAttribute()]
        AddCardToExistingCardHolder = 72,

        [EnumMemberAttribute()]
        RemoveVisitorEscort,

        [EnumMemberAttribute()]
        NoActionRecordRequest = 99,
    }
}
