namespace QUARIRIA.XMLSchemaLibrary
{
    using System.Runtime.Serialization;
    using System;
    
    
    /// <summary>
    /// Class XML_ImportDataCardHolderStatus
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Runtime.Serialization.DataContractAttribute(Name="XML_ImportDataCardHolderStatus", Namespace="http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class XML_ImportDataCardHolderStatus : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int CompanyIDField;
        
        private string EmployeeReferenceField;
        
        private string FirstNameField;
        
        private QUARIRIA.MessageQueues.Constants.enImportRecordRequest ImportRequestField;
        
        private QUARIRIA.MessageQueues.Constants.enImportRecordResult ImportResultField;

        private string ImportResultDescriptionField;
        
        private string InitLetField;
        
        private string LastNameField;
        
        /// <summary>
        /// Data-structure that supports extensible serialization and deserialization for forward compatibility—enabling disconnected services to communicate even when they are using different versions of the same data-contract. For more information see <see href="http://go.microsoft.com/fwlink/?LinkId=300617">Forward-Compatible Data Contracts</see>.
        /// </summary>
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets CompanyID.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CompanyID
        {
            get
            {
                return this.CompanyIDField;
            }
            set
            {
                    this.CompanyIDField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets EmployeeReference.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EmployeeReference
        {
            get
            {
                return this.EmployeeReferenceField;
            }
            set
            {
                    this.EmployeeReferenceField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets FirstName.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FirstName
        {
            get
            {
                return this.FirstNameField;
            }
            set
            {
                    this.FirstNameField = value;
            }
        }

        /// <summary>
        /// Gets or sets ImportRequest.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public QUARIRIA.MessageQueues.Constants.enImportRecordRequest ImportRequest
        {
            get
            {
                return this.ImportRequestField;
            }
            set
            {
                    this.ImportRequestField = value;
            }
        }

        /// <summary>
        /// Gets or sets ImportResult.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public QUARIRIA.MessageQueues.Constants.enImportRecordResult ImportResult
        {
            get
            {
                return this.ImportResultField;
            }
            set
            {
                    this.ImportResultField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets ImportResultDescription.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ImportResultDescription
        {
            get
            {
                return this.ImportResultDescriptionField;
            }
            set
            {
                    this.ImportResultDescriptionField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets InitLet.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string InitLet
        {
            get
            {
                return this.InitLetField;
            }
            set
            {
                    this.InitLetField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets LastName.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LastName
        {
            get
            {
                return this.LastNameField;
            }
            set
            {
                    this.LastNameField = value;
            }
        }
    }

    /// <summary>
    /// Class XML_ImportDataCardHolder
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Runtime.Serialization.DataContractAttribute(Name="XML_ImportDataCardHolder", Namespace="http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class XML_ImportDataCardHolder : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private System.Nullable<bool> AreaOccupancyCardField;
        
        private bool AssignDefaultBadgeField;
        
        private System.Nullable<bool> CardWatchField;
        
        private System.Nullable<bool> CommandCardField;
        
        private int CompanyIDField;
        
        private System.Nullable<bool> ConditionalCardField;
        
        private string EmployeeReferenceField;
        
        private System.Nullable<bool> ExecutiveField;
        
        private System.Nullable<bool> ExemptAntiPassbackField;
        
        private System.Nullable<bool> ExemptAutoDeleteField;

        private System.Nullable<bool> ExemptPINField;
        
        private System.Nullable<bool> ExemptRandomSearchField;
        
        private System.Nullable<bool> ExtendedDoorTimesField;
        
        private byte[] FaceImageField;
        
        private string FirstNameField;
        
        private QUARIRIA.XMLSchemaLibrary.XML_ImportDataAccessRights[] ImportDataAccessRightsField;
        
        private QUARIRIA.XMLSchemaLibrary.XML_ImportDataCardInfo[] ImportDataCardInfoField;
        
        private QUARIRIA.XMLSchemaLibrary.XML_ImportDataPersonalData[] ImportDataPersonalDataField;
        
        private QUARIRIA.XMLSchemaLibrary.XML_ImportDataVisitorInfo[] ImportDataVisitorInfoField;
        
        private QUARIRIA.XMLSchemaLibrary.XML_ImportDataVisitorInfo2[] ImportDataVisitorInfo2Field;
        
        private QUARIRIA.MessageQueues.Constants.enImportRecordRequest ImportRequestField;
        
        private string InitLetField;

        private System.Nullable<bool> KeyCardField;

        private string LastNameField;
        
        private System.Nullable<bool> PatrolCardField;
        
        private byte[] SignatureImageField;
        
        private System.Nullable<bool> VisitorEscortField;
        
        /// <summary>
        /// Data-structure that supports extensible serialization and deserialization for forward compatibility—enabling disconnected services to communicate even when they are using different versions of the same data-contract. For more information see <see href="http://go.microsoft.com/fwlink/?LinkId=300617">Forward-Compatible Data Contracts</see>.
        /// </summary>
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets AreaOccupancyCard.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> AreaOccupancyCard
        {
            get
            {
                return this.AreaOccupancyCardField;
            }
            set
            {
                    this.AreaOccupancyCardField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets AssignDefaultBadge.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AssignDefaultBadge
        {
            get
            {
                return this.AssignDefaultBadgeField;
            }
            set
            {
                    this.AssignDefaultBadgeField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets CardWatch.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> CardWatch
        {
            get
            {
                return this.CardWatchField;
            }
            set
            {
                    this.CardWatchField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets CommandCard.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> CommandCard
        {
            get
            {
                return this.CommandCardField;
            }
            set
            {
                    this.CommandCardField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets CompanyID.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CompanyID
        {
            get
            {
                return this.CompanyIDField;
            }
            set
            {
                    this.CompanyIDField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets ConditionalCard.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> ConditionalCard
        {
            get
            {
                return this.ConditionalCardField;
            }
            set
            {
                    this.ConditionalCardField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets EmployeeReference.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EmployeeReference
        {
            get
            {
                return this.EmployeeReferenceField;
            }
            set
            {
                    this.EmployeeReferenceField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets Executive.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> Executive
        {
            get
            {
                return this.ExecutiveField;
            }
            set
            {
                    this.ExecutiveField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets ExemptAntiPassback.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> ExemptAntiPassback
        {
            get
            {
                return this.ExemptAntiPassbackField;
            }
            set
            {
                    this.ExemptAntiPassbackField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets ExemptAutoDelete.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> ExemptAutoDelete
        {
            get
            {
                return this.ExemptAutoDeleteField;
            }
            set
            {
                    this.ExemptAutoDeleteField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets ExemptPIN.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> ExemptPIN
        {
            get
            {
                return this.ExemptPINField;
            }
            set
            {
                    this.ExemptPINField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets ExemptRandomSearch.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> ExemptRandomSearch
        {
            get
            {
                return this.ExemptRandomSearchField;
            }
            set
            {
                    this.ExemptRandomSearchField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets ExtendedDoorTimes.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> ExtendedDoorTimes
        {
            get
            {
                return this.ExtendedDoorTimesField;
            }
            set
            {
                    this.ExtendedDoorTimesField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets FaceImage.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] FaceImage
        {
            get
            {
                return this.FaceImageField;
            }
            set
            {
                    this.FaceImageField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets FirstName.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FirstName
        {
            get
            {
                return this.FirstNameField;
            }
            set
            {
                    this.FirstNameField = value;
            }
        }

        /// <summary>
        /// Gets or sets ImportDataAccessRights.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public QUARIRIA.XMLSchemaLibrary.XML_ImportDataAccessRights[] ImportDataAccessRights
        {
            get
            {
                return this.ImportDataAccessRightsField;
            }
            set
            {
                    this.ImportDataAccessRightsField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets ImportDataCardInfo.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public QUARIRIA.XMLSchemaLibrary.XML_ImportDataCardInfo[] ImportDataCardInfo
        {
            get
            {
                return this.ImportDataCardInfoField;
            }
            set
            {
                    this.ImportDataCardInfoField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets ImportDataPersonalData.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public QUARIRIA.XMLSchemaLibrary.XML_ImportDataPersonalData[] ImportDataPersonalData
        {
            get
            {
                return this.ImportDataPersonalDataField;
            }
            set
            {
                    this.ImportDataPersonalDataField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets ImportDataVisitorInfo.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public QUARIRIA.XMLSchemaLibrary.XML_ImportDataVisitorInfo[] ImportDataVisitorInfo
        {
            get
            {
                return this.ImportDataVisitorInfoField;
            }
            set
            {
                    this.ImportDataVisitorInfoField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets ImportDataVisitorInfo2.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public QUARIRIA.XMLSchemaLibrary.XML_ImportDataVisitorInfo2[] ImportDataVisitorInfo2
        {
            get
            {
                return this.ImportDataVisitorInfo2Field;
            }
            set
            {
                    this.ImportDataVisitorInfo2Field = value;
            }
        }
        
        /// <summary>
        /// Gets or sets ImportRequest.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public QUARIRIA.MessageQueues.Constants.enImportRecordRequest ImportRequest
        {
            get
            {
                return this.ImportRequestField;
            }
            set
            {
                    this.ImportRequestField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets InitLet.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string InitLet
        {
            get
            {
                return this.InitLetField;
            }
            set
            {
                    this.InitLetField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets KeyCard.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> KeyCard
        {
            get
            {
                return this.KeyCardField;
            }
            set
            {
                    this.KeyCardField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets LastName.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LastName
        {
            get
            {
                return this.LastNameField;
            }
            set
            {
                    this.LastNameField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets PatrolCard.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> PatrolCard
        {
            get
            {
                return this.PatrolCardField;
            }
            set
            {
                    this.PatrolCardField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets SignatureImage.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] SignatureImage
        {
            get
            {
                return this.SignatureImageField;
            }
            set
            {
                    this.SignatureImageField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets VisitorEscort.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> VisitorEscort
        {
            get
            {
                return this.VisitorEscortField;
            }
            set
            {
                    this.VisitorEscortField = value;
            }
        }
    }
    
    /// <summary>
    /// XML_ImportDataAccessRights class
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Runtime.Serialization.DataContractAttribute(Name="XML_ImportDataAccessRights", Namespace="http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class XML_ImportDataAccessRights : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int AccessGroupIDField;
        
        private int AreaIDField;
        
        private int ReaderGroupIDField;
        
        private int ReaderIDField;
        
        private int TimeCodeIDField;
        
        /// <summary>
        /// Data-structure that supports extensible serialization and deserialization for forward compatibility—enabling disconnected services to communicate even when they are using different versions of the same data-contract. For more information see <see href="http://go.microsoft.com/fwlink/?LinkId=300617">Forward-Compatible Data Contracts</see>.
        /// </summary>
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets AccessGroupID.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AccessGroupID
        {
            get
            {
                return this.AccessGroupIDField;
            }
            set
            {
                    this.AccessGroupIDField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets AreaID.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AreaID
        {
            get
            {
                return this.AreaIDField;
            }
            set
            {
                    this.AreaIDField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets ReaderGroupID.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ReaderGroupID
        {
            get
            {
                return this.ReaderGroupIDField;
            }
            set
            {
                    this.ReaderGroupIDField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets ReaderID.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ReaderID
        {
            get
            {
                return this.ReaderIDField;
            }
            set
            {
                    this.ReaderIDField = value;
            }
        }

        /// <summary>
        /// Gets or sets TimeCodeID.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TimeCodeID
        {
            get
            {
                return this.TimeCodeIDField;
            }
            set
            {
                    this.TimeCodeIDField = value;
            }
        }
    }

    /// <summary>
    /// XML_ImportDataCardInfo class
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Runtime.Serialization.DataContractAttribute(Name="XML_ImportDataCardInfo", Namespace="http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class XML_ImportDataCardInfo : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.DateTime ActiveDateField;
        
        private short AgencyCodeField;
        
        private int BadgeFormatIDField;
        
        private QUARIRIA.MessageQueues.Constants.enCardFormat CardFormatField;
        
        private string CardIdentifierField;
        
        private byte CardIssueLevelField;

        private int CardNumberField;
        
        private byte CredentialIssueLevelField;
        
        private int CredentialNumberField;
        
        private short CredentialSeriesCodeField;
        
        private int CustomerCodeField;
        
        private int EncryptionField;
        
        private System.DateTime ExpiryDateField;
        
        private string ExtendedPINField;
        
        private string IDSCodeField;

        private string InactiveCommentField;
        
        private System.Nullable<bool> LostField;
        
        private short OrganisationAssociationField;
        
        private short OrganisationCategoryField;
        
        private short OrganisationIdentifierField;
        
        private int PINField;
        
        private long PersonIdentifierField;
        
        private short SystemCodeField;
        
        /// <summary>
        /// Data-structure that supports extensible serialization and deserialization for forward compatibility—enabling disconnected services to communicate even when they are using different versions of the same data-contract. For more information see <see href="http://go.microsoft.com/fwlink/?LinkId=300617">Forward-Compatible Data Contracts</see>.
        /// </summary>
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets ActiveDate.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime ActiveDate
        {
            get
            {
                return this.ActiveDateField;
            }
            set
            {
                    this.ActiveDateField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets AgencyCode.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public short AgencyCode
        {
            get
            {
                return this.AgencyCodeField;
            }
            set
            {
                    this.AgencyCodeField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets BadgeFormatID.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int BadgeFormatID
        {
            get
            {
                return this.BadgeFormatIDField;
            }
            set
            {
                    this.BadgeFormatIDField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets CardFormat.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public QUARIRIA.MessageQueues.Constants.enCardFormat CardFormat
        {
            get
            {
                return this.CardFormatField;
            }
            set
            {
                    this.CardFormatField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets CardIdentifier.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CardIdentifier
        {
            get
            {
                return this.CardIdentifierField;
            }
            set
            {
                    this.CardIdentifierField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets CardIssueLevel.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte CardIssueLevel
        {
            get
            {
                return this.CardIssueLevelField;
            }
            set
            {
                    this.CardIssueLevelField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets CardNumber.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CardNumber
        {
            get
            {
                return this.CardNumberField;
            }
            set
            {
                    this.CardNumberField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets CredentialIssueLevel.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte CredentialIssueLevel
        {
            get
            {
                return this.CredentialIssueLevelField;
            }
            set
            {
                    this.CredentialIssueLevelField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets CredentialNumber.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CredentialNumber
        {
            get
            {
                return this.CredentialNumberField;
            }
            set
            {
                    this.CredentialNumberField = value;
            }
        }

        /// <summary>
        /// Gets or sets CredentialSeriesCode.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public short CredentialSeriesCode
        {
            get
            {
                return this.CredentialSeriesCodeField;
            }
            set
            {
                    this.CredentialSeriesCodeField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets CustomerCode.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CustomerCode
        {
            get
            {
                return this.CustomerCodeField;
            }
            set
            {
                    this.CustomerCodeField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets Encryption.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Encryption
        {
            get
            {
                return this.EncryptionField;
            }
            set
            {
                    this.EncryptionField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets ExpiryDate.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime ExpiryDate
        {
            get
            {
                return this.ExpiryDateField;
            }
            set
            {
                    this.ExpiryDateField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets ExtendedPIN.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ExtendedPIN
        {
            get
            {
                return this.ExtendedPINField;
            }
            set
            {
                    this.ExtendedPINField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets IDSCode.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string IDSCode
        {
            get
            {
                return this.IDSCodeField;
            }
            set
            {
                    this.IDSCodeField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets InactiveComment.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string InactiveComment
        {
            get
            {
                return this.InactiveCommentField;
            }
            set
            {
                    this.InactiveCommentField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets Lost.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> Lost
        {
            get
            {
                return this.LostField;
            }
            set
            {
                    this.LostField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets OrganisationAssociation.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public short OrganisationAssociation
        {
            get
            {
                return this.OrganisationAssociationField;
            }
            set
            {
                    this.OrganisationAssociationField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets OrganisationCategory.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public short OrganisationCategory
        {
            get
            {
                return this.OrganisationCategoryField;
            }
            set
            {
                    this.OrganisationCategoryField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets OrganisationIdentifier.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public short OrganisationIdentifier
        {
            get
            {
                return this.OrganisationIdentifierField;
            }
            set
            {
                    this.OrganisationIdentifierField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets PIN.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PIN
        {
            get
            {
                return this.PINField;
            }
            set
            {
                    this.PINField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets PersonIdentifier.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long PersonIdentifier
        {
            get
            {
                return this.PersonIdentifierField;
            }
            set
            {
                    this.PersonIdentifierField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets SystemCode.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public short SystemCode
        {
            get
            {
                return this.SystemCodeField;
            }
            set
            {
                    this.SystemCodeField = value;
            }
        }
    }
    
    /// <summary>
    /// Class XML_ImportDataVisitorInfo
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Runtime.Serialization.DataContractAttribute(Name="XML_ImportDataVisitorInfo", Namespace="http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QUARIRIA.XMLSchemaLibrary.XML_ImportDataVisitorInfo2))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class XML_ImportDataVisitorInfo : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.DateTime ArrivalDateTimeField;
        
        private byte[] BusinessCardField;
        
        private string ContactNumberField;
        
        private System.DateTime DepartureDateTimeField;

        private string MessageField;

        private string RepresentingField;

        private string VehicleField;
        
        private string VisitingField;
        
        /// <summary>
        /// Data-structure that supports extensible serialization and deserialization for forward compatibility—enabling disconnected services to communicate even when they are using different versions of the same data-contract. For more information see <see href="http://go.microsoft.com/fwlink/?LinkId=300617">Forward-Compatible Data Contracts</see>.
        /// </summary>
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets ArrivalDateTime.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime ArrivalDateTime
        {
            get
            {
                return this.ArrivalDateTimeField;
            }
            set
            {
                    this.ArrivalDateTimeField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets BusinessCard.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] BusinessCard
        {
            get
            {
                return this.BusinessCardField;
            }
            set
            {
                    this.BusinessCardField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets ContactNumber.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ContactNumber
        {
            get
            {
                return this.ContactNumberField;
            }
            set
            {
                    this.ContactNumberField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets DepartureDateTime.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime DepartureDateTime
        {
            get
            {
                return this.DepartureDateTimeField;
            }
            set
            {
                    this.DepartureDateTimeField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets Message.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Message
        {
            get
            {
                return this.MessageField;
            }
            set
            {
                    this.MessageField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets Representing.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Representing
        {
            get
            {
                return this.RepresentingField;
            }
            set
            {
                    this.RepresentingField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets Vehicle.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Vehicle
        {
            get
            {
                return this.VehicleField;
            }
            set
            {
                    this.VehicleField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets Visiting.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Visiting
        {
            get
            {
                return this.VisitingField;
            }
            set
            {
                    this.VisitingField = value;
            }
        }
    }
    
    /// <summary>
    /// Class XML_ImportDataVisitorInfo2
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Runtime.Serialization.DataContractAttribute(Name="XML_ImportDataVisitorInfo2", Namespace="http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class XML_ImportDataVisitorInfo2 : QUARIRIA.XMLSchemaLibrary.XML_ImportDataVisitorInfo
    {
        
        private string VisitingEmployeeRefField;
        
        private string VisitorEscortEmployeeRefField;
        
        private string VisitorEscortNameField;
        
        /// <summary>
        /// Gets or sets VisitingEmployeeRef.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VisitingEmployeeRef
        {
            get
            {
                return this.VisitingEmployeeRefField;
            }
            set
            {
                    this.VisitingEmployeeRefField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets VisitorEscortEmployeeRef.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VisitorEscortEmployeeRef
        {
            get
            {
                return this.VisitorEscortEmployeeRefField;
            }
            set
            {
                    this.VisitorEscortEmployeeRefField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets VisitorEscortName.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VisitorEscortName
        {
            get
            {
                return this.VisitorEscortNameField;
            }
            set
            {
                    this.VisitorEscortNameField = value;
            }
        }
    }
}
