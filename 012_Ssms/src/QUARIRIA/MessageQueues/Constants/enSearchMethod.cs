using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace QUARIRIA.MessageQueues.Constants
{
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name = "enSearchMethod", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.MessageQueues.Constants")]
    public enum enSearchMethod
    {
        [EnumMemberAttribute()]
        SEARCH_BY_LF_NONE,

        [EnumMemberAttribute()]
        SEARCH_BY_LF_LASTNAME,

        [EnumMemberAttribute()]
        SEARCH_BY_LF_CARDNUMBER,

        [EnumMemberAttribute()]
        SEARCH_BY_LF_PERSONALDATA,

        [EnumMemberAttribute()]
        SEARCH_BY_LF_EMPLOYEEREF,

        [EnumMemberAttribute()]
        SEARCH_BY_LF_VISITORLASTNAME,

        [EnumMemberAttribute()]
        SEARCH_BY_LF_VISITORDATA,

        [EnumMemberAttribute()]
        SEARCH_BY_LF_CARDNAME,

        [EnumMemberAttribute()]
        SEARCH_BY_LF_CARDHOLDER,

        [EnumMemberAttribute()]
        SEARCH_BY_LF_VISITORCARDNAME,

        [EnumMemberAttribute()]
        SEARCH_BY_LF_READER,

        [EnumMemberAttribute()]
        SEARCH_BY_LF_READERGROUP,

        [EnumMemberAttribute()]
        SEARCH_BY_LF_NODE,

        [EnumMemberAttribute()]
        SEARCH_BY_LF_CHAIN,

        [EnumMemberAttribute()]
        SEARCH_BY_LF_FLOORGROUP,

        [EnumMemberAttribute()]
        SEARCH_BY_LF_FLAGGEDBADGES,

        [EnumMemberAttribute()]
        SEARCH_BY_LF_CARDSNOTUSED,

        [EnumMemberAttribute()]
        SEARCH_BY_LF_IMPORTEDCARDS,

        [EnumMemberAttribute()]
        SEARCH_BY_LF_VISITORCARDNUMBER,

        [EnumMemberAttribute()]
        SEARCH_BY_LF_PERSONALDATAEX,

        [EnumMemberAttribute()]
        SEARCH_BY_LF_VISITORDATAEX,

        [EnumMemberAttribute()]
        SEARCH_BY_LF_PERSONIDENTIFIER,

        [EnumMemberAttribute()]
        SEARCH_BY_LF_CARDNUMBERSTRING,

        [EnumMemberAttribute()]
        SEARCH_BY_LF_OPERANDAND,

        [EnumMemberAttribute()]
        SEARCH_BY_LF_OPERANDOR,

        [EnumMemberAttribute()]
        SELECTED_LF_CUSTOMERCODE,

        [EnumMemberAttribute()]
        FILL_ALL_LF_COMBOS,
    }
}
