using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace QUARIRIA.MessageQueues.Constants
{
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name = "enImportRecordResult", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.MessageQueues.Constants")]
    public enum enImportRecordResult
    {
        [EnumMemberAttribute()]
        ImportRecord,

        [EnumMemberAttribute()]
        ImportSuccessful,

        [EnumMemberAttribute()]
        MandatoryFieldsMissing,

        [EnumMemberAttribute()]
        CardIssueLevelsNotSet,

        [EnumMemberAttribute()]
        ImportRecordNotFound,

        [EnumMemberAttribute()]
        ImportFormatError,

        [EnumMemberAttribute()]
        ImportEncryptionError,

        [EnumMemberAttribute()]
        ImportGeneralError,

        [EnumMemberAttribute()]
        CardAlreadyExists,

        [EnumMemberAttribute()]
        CardIssueLevelOutOfRange,

        [EnumMemberAttribute()]
        InvalidPINCode,

        [EnumMemberAttribute()]
        InvalidCompanyID,

        [EnumMemberAttribute()]
        InvalidReaderGroupID,

        [EnumMemberAttribute()]
        InvalidTimeCodeID,

        [EnumMemberAttribute()]
        InvalidActiveDateRange,

        [EnumMemberAttribute()]
        UnknownRecordRequest,

        [EnumMemberAttribute()]
        FaceFileNotFound,

        [EnumMemberAttribute()]
        SignatureFileNotFound,

        [EnumMemberAttribute()]
        InvalidCustomerCode,

        [EnumMemberAttribute()]
        MoreThanOneCustomerCode,

        [EnumMemberAttribute()]
        MoreThanOneCompany,

        [EnumMemberAttribute()]
        CardNumberOutOfRange,

        [EnumMemberAttribute()]
        CredentialNumberOutOfRange,

        [EnumMemberAttribute()]
        InvalidSystemCode,

        [EnumMemberAttribute()]
        InvalidBadgeFormatID,

        [EnumMemberAttribute()]
        MissingCardNumber,

        [EnumMemberAttribute()]
        EmployeeReferenceNotUnique,

        [EnumMemberAttribute()]
        ReaderGroupTimeCodeConflict,

        [EnumMemberAttribute()]
        ReaderGroupTimeCodeAllreadyExistsForCardID,

        [EnumMemberAttribute()]
        BiometricImportError,

        [EnumMemberAttribute()]
        MandatoryPersonalDataError,

        [EnumMemberAttribute()]
        InvalidReaderID,

        [EnumMemberAttribute()]
        InvalidAccessGroupID,

        [EnumMemberAttribute()]
        ReaderTimeCodeConflict,

        [EnumMemberAttribute()]
        ReaderTimeCodeAllreadyExistsForCardID,

        [EnumMemberAttribute()]
        AccessGroupConflict,

        [EnumMemberAttribute()]
        AccessGroupAllreadyExistsForCardID,

        [EnumMemberAttribute()]
        GSCFieldOutOfRange,

        [EnumMemberAttribute()]
        CardInUseByAConditionalCommand,

        [EnumMemberAttribute()]
        NoVisitorEscortAssigned,

        [EnumMemberAttribute()]
        IPMODataInvalid,

        [EnumMemberAttribute()]
        ActiveOrInactiveDateOutOfRange,

        [EnumMemberAttribute()]
        InvalidCardUsageRemaining,

        [EnumMemberAttribute()]
        InvalidIDSCode,

        [EnumMemberAttribute()]
        InvalidAreaID,

        [EnumMemberAttribute()]
        REMOVED_AreaConflict,

        [EnumMemberAttribute()]
        AreaAlreadyExistsForCardID,

        [EnumMemberAttribute()]
        ImportFailedToIdentifyUniqueCardHolder,

        [EnumMemberAttribute()]
        MultipleCardsPerCardHolderNotEnabled,

        [EnumMemberAttribute()]
        InvalidDeactivateAtThreatLevel,

        [EnumMemberAttribute()]
        InvalidCardFormat,

        [EnumMemberAttribute()]
        InfoIncludedOnUUID,

        [EnumMemberAttribute()]
        NoCard_CredNumberForAutoAssign,

        [EnumMemberAttribute()]
        InvalidUUID,

        [EnumMemberAttribute()]
        KeyCardAndExecutiveCardMutuallyExclusive,

        [EnumMemberAttribute()]
        IDSCodeNotUnique,

        [EnumMemberAttribute()]
        CardHolderWithMatchingEmployeeRefNotLocated,

        [EnumMemberAttribute()]
        MoreThanOneCardHolderWithMatchingEmployeeRef,

        [EnumMemberAttribute()]
        CardHolderNotActive,

        [EnumMemberAttribute()]
        CredentialsPreviouslyEncoded,

        [EnumMemberAttribute()]
        InvalidUserDefinedData,
    }
}
