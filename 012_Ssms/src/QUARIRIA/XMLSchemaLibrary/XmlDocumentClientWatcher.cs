/*
 * Defines the records that carry a card holder and the access rights on that holder's cards,
 * exchanged through DataContractSerializer under one fixed XML namespace. XML_CardHolder is the
 * root record. Besides its own identity and image fields, it holds arrays of card records, access
 * groups, intrusion areas, personal data entries, reader groups and readers, and an access group
 * can nest its own reader groups and readers. Every property is a plain get/set over a private
 * field with no validation, defaults or cross-checks, so keeping a parent consistent with the IDs
 * repeated in its children is left to the code that fills them. All seven classes keep
 * unrecognised XML in ExtensionData, so elements from a newer contract survive a read-then-write
 * pass.
 */
namespace QUARIRIA.XMLSchemaLibrary {
    /// <summary>
    /// XML_CardHolder class
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="XML_CardHolder", Namespace="http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    public class XML_CardHolder : object, global::System.Runtime.Serialization.IExtensibleDataObject {

        /// <summary>
        /// Backing store for the IExtensibleDataObject member: the serializer puts any XML elements
        /// it reads but cannot map to a data member here, and writes them back out when this object
        /// is serialized again.
        /// </summary>
        private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        /// <summary>
        /// Null until assigned, and nothing here creates an empty array, so callers must check for
        /// null before iterating; each group can carry its own ReaderGroups and Readers arrays in
        /// addition to the holder-level ones.
        /// </summary>
        private XML_CardAccessGroup[] AccessGroupsField;

        /// <summary>
        /// An int defaults to 0 both on a fresh object and when the element is missing from
        /// incoming XML, so a value of 0 cannot tell "never set" apart from a real ID of 0.
        /// </summary>
        private int CardHolderIDField;

        /// <summary>
        /// A holder can carry any number of card records; no code here checks that their CardID
        /// values are unique or that they match the CardID repeated in the access group, area and
        /// reader records.
        /// </summary>
        private XML_CardInfo[] CardInfoField;

        private int CompanyIDField;

        private string EmployeeReferenceField;

        /// <summary>
        /// DataContractSerializer writes byte arrays as base64 text, which grows the payload by
        /// about a third: a 30,000-byte image becomes 40,000 characters of XML.
        /// </summary>
        private byte[] FaceImageField;

        private string FirstNameField;

        private string InitLetField;

        private XML_CardIntrusionArea[] IntrusionAreasField;

        private string LastNameField;

        /// <summary>
        /// Kept separately from the int CardHolderIDField and never compared with it; values above
        /// 2,147,483,647 fit here but would not fit in CardHolderID.
        /// </summary>
        private long PersonIdentifierField;

        private XML_PersonalData[] PersonalDataField;

        /// <summary>
        /// The element type is an enum from QUARIRIA.MessageQueues.Constants; this array is part of
        /// the contract, while the twelve Nullable&lt;bool&gt; flags below are not, and no code
        /// here keeps the two in step.
        /// </summary>
        private QUARIRIA.MessageQueues.Constants.enCardHolderProperties[] PropertiesField;

        private XML_CardReaderGroup[] ReaderGroupsField;

        private XML_CardReader[] ReadersField;

        private byte[] SignatureImageField;

        /// <summary>
        /// First of twelve three-state flags (null, false, true); null is what a new object and a
        /// freshly deserialized one both hold.
        /// </summary>
        private global::System.Nullable<bool> CardWatchField;

        private global::System.Nullable<bool> AreaOccupancyCardField;

        private global::System.Nullable<bool> ConditionalCardField;

        private global::System.Nullable<bool> ExtendedDoorTimesField;

        private global::System.Nullable<bool> CommandCardField;

        private global::System.Nullable<bool> VisitorEscortField;

        private global::System.Nullable<bool> KeyCardField;

        private global::System.Nullable<bool> ExecutiveField;

        private global::System.Nullable<bool> ExemptAutoDeleteField;

        private global::System.Nullable<bool> ExemptRandomSearchField;

        private global::System.Nullable<bool> ExemptAntiPassbackField;

        private global::System.Nullable<bool> ExemptPINField;

        /// <summary>
        /// Carries no DataMember attribute, and the class opts in through DataContract, so
        /// DataContractSerializer neither writes nor reads this value; after a round trip through
        /// it the flag comes back null whatever was set. The same holds for the eleven flag
        /// properties that follow.
        /// </summary>
        public global::System.Nullable<bool> CardWatch {
            get {
                return this.CardWatchField;
            }
            set {
                this.CardWatchField = value;
            }
        }

        public global::System.Nullable<bool> AreaOccupancyCard {
            get {
                return this.AreaOccupancyCardField;
            }
            set {
                this.AreaOccupancyCardField = value;
            }
        }

        public global::System.Nullable<bool> ConditionalCard {
            get {
                return this.ConditionalCardField;
            }
            set {
                this.ConditionalCardField = value;
            }
        }

        public global::System.Nullable<bool> ExtendedDoorTimes {
            get {
                return this.ExtendedDoorTimesField;
            }
            set {
                this.ExtendedDoorTimesField = value;
            }
        }

        public global::System.Nullable<bool> CommandCard {
            get {
                return this.CommandCardField;
            }
            set {
                this.CommandCardField = value;
            }
        }

        public global::System.Nullable<bool> VisitorEscort {
            get {
                return this.VisitorEscortField;
            }
            set {
                this.VisitorEscortField = value;
            }
        }

        public global::System.Nullable<bool> KeyCard {
            get {
                return this.KeyCardField;
            }
            set {
                this.KeyCardField = value;
            }
        }

        public global::System.Nullable<bool> Executive {
            get {
                return this.ExecutiveField;
            }
            set {
                this.ExecutiveField = value;
            }
        }

        public global::System.Nullable<bool> ExemptAutoDelete {
            get {
                return this.ExemptAutoDeleteField;
            }
            set {
                this.ExemptAutoDeleteField = value;
            }
        }

        public global::System.Nullable<bool> ExemptRandomSearch {
            get {
                return this.ExemptRandomSearchField;
            }
            set {
                this.ExemptRandomSearchField = value;
            }
        }

        public global::System.Nullable<bool> ExemptAntiPassback {
            get {
                return this.ExemptAntiPassbackField;
            }
            set {
                this.ExemptAntiPassbackField = value;
            }
        }

        public global::System.Nullable<bool> ExemptPIN {
            get {
                return this.ExemptPINField;
            }
            set {
                this.ExemptPINField = value;
            }
        }

        /// <summary>
        /// Implements IExtensibleDataObject and is not itself a data member; setting it to null
        /// throws away the unrecognised elements, so they are not written out on the next
        /// serialization.
        /// </summary>
        public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        /// <summary>
        /// No Name or Order is given, so the XML element takes the property name and the serializer
        /// writes members in ordinal alphabetical order; the declarations already follow that
        /// order, and a new member such as MiddleName would land between LastName and
        /// PersonIdentifier on the wire.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public XML_CardAccessGroup[] AccessGroups {
            get {
                return this.AccessGroupsField;
            }
            set {
                this.AccessGroupsField = value;
            }
        }

        /// <summary>
        /// Renaming this property renames its XML element, and peers still sending the old name
        /// would have that value go into ExtensionData while this field stays 0.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int CardHolderID {
            get {
                return this.CardHolderIDField;
            }
            set {
                this.CardHolderIDField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public XML_CardInfo[] CardInfo {
            get {
                return this.CardInfoField;
            }
            set {
                this.CardInfoField = value;
            }
        }

        /// <summary>
        /// The same CompanyID appears again in every access group, area and reader record; the
        /// setter only stores the value and does not propagate it to those children.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int CompanyID {
            get {
                return this.CompanyIDField;
            }
            set {
                this.CompanyIDField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string EmployeeReference {
            get {
                return this.EmployeeReferenceField;
            }
            set {
                this.EmployeeReferenceField = value;
            }
        }

        /// <summary>
        /// The getter returns the stored array itself rather than a copy, so changing bytes in the
        /// returned array changes this holder's image.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] FaceImage {
            get {
                return this.FaceImageField;
            }
            set {
                this.FaceImageField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string FirstName {
            get {
                return this.FirstNameField;
            }
            set {
                this.FirstNameField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string InitLet {
            get {
                return this.InitLetField;
            }
            set {
                this.InitLetField = value;
            }
        }

        /// <summary>
        /// Null when the XML has no such element; an empty array and null are different states
        /// after deserialization, so treat both as "no areas".
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public XML_CardIntrusionArea[] IntrusionAreas {
            get {
                return this.IntrusionAreasField;
            }
            set {
                this.IntrusionAreasField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string LastName {
            get {
                return this.LastNameField;
            }
            set {
                this.LastNameField = value;
            }
        }

        /// <summary>
        /// Paired with CardHolderID but wider (long); the two are set independently and nothing
        /// checks that they identify the same person.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long PersonIdentifier {
            get {
                return this.PersonIdentifierField;
            }
            set {
                this.PersonIdentifierField = value;
            }
        }

        /// <summary>
        /// Each entry is a Title/Data pair with its own ID; nothing here prevents two entries with
        /// the same Title or ID.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public XML_PersonalData[] PersonalData {
            get {
                return this.PersonalDataField;
            }
            set {
                this.PersonalDataField = value;
            }
        }

        /// <summary>
        /// Because the serializer is order-sensitive, this element must come after PersonalData and
        /// before ReaderGroups in incoming XML, or it is treated as unrecognised and lands in
        /// ExtensionData.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public QUARIRIA.MessageQueues.Constants.enCardHolderProperties[] Properties {
            get {
                return this.PropertiesField;
            }
            set {
                this.PropertiesField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public XML_CardReaderGroup[] ReaderGroups {
            get {
                return this.ReaderGroupsField;
            }
            set {
                this.ReaderGroupsField = value;
            }
        }

        /// <summary>
        /// Readers assigned directly to the holder; the same reader may also appear inside a
        /// ReaderGroup or an access group, and nothing removes such duplicates.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public XML_CardReader[] Readers {
            get {
                return this.ReadersField;
            }
            set {
                this.ReadersField = value;
            }
        }

        /// <summary>
        /// Alphabetically last, so written last; encoded as base64 like FaceImage, and likewise
        /// returned by reference.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] SignatureImage {
            get {
                return this.SignatureImageField;
            }
            set {
                this.SignatureImageField = value;
            }
        }
    }

    /// <summary>
    /// XML_CardAccessGroup class
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="XML_CardAccessGroup", Namespace="http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    public class XML_CardAccessGroup : object, global::System.Runtime.Serialization.IExtensibleDataObject {

        /// <summary>
        /// Same role as the holder's extension store: keeps unmapped elements so they are written
        /// back out unchanged.
        /// </summary>
        private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private string AccessGroupDescriptionField;

        /// <summary>
        /// Two separate int keys, AccessGroupID and AccessID, are carried side by side; no code
        /// here derives one from the other.
        /// </summary>
        private int AccessGroupIDField;

        private int AccessIDField;

        /// <summary>
        /// DateTime is not nullable, so a group that never had a date set still holds
        /// DateTime.MinValue (0001-01-01) and serializes that value; nothing checks that ActiveDate
        /// precedes InactiveDate.
        /// </summary>
        private System.DateTime ActiveDateField;

        /// <summary>
        /// Repeats the card's ID inside the group record; it is not tied to any XML_CardInfo
        /// instance, so it must be kept in sync by whoever builds the holder.
        /// </summary>
        private int CardIDField;

        private int CompanyIDField;

        /// <summary>
        /// Enabled and Valid are independent flags; neither is computed from the other or from the
        /// two dates, so consumers must decide how to combine them.
        /// </summary>
        private bool EnabledField;

        private System.DateTime InactiveDateField;

        /// <summary>
        /// Uses the same reader group and reader types as the holder, letting readers be granted
        /// either through a group or directly at holder level.
        /// </summary>
        private XML_CardReaderGroup[] ReaderGroupsField;

        private XML_CardReader[] ReadersField;

        private bool ValidField;

        public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string AccessGroupDescription {
            get {
                return this.AccessGroupDescriptionField;
            }
            set {
                this.AccessGroupDescriptionField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int AccessGroupID {
            get {
                return this.AccessGroupIDField;
            }
            set {
                this.AccessGroupIDField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int AccessID {
            get {
                return this.AccessIDField;
            }
            set {
                this.AccessIDField = value;
            }
        }

        /// <summary>
        /// DataContractSerializer records the DateTime Kind in the XML (UTC marked with Z, Local
        /// with an offset, Unspecified with neither), so mixing kinds between writer and reader can
        /// shift times when values are compared.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime ActiveDate {
            get {
                return this.ActiveDateField;
            }
            set {
                this.ActiveDateField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int CardID {
            get {
                return this.CardIDField;
            }
            set {
                this.CardIDField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int CompanyID {
            get {
                return this.CompanyIDField;
            }
            set {
                this.CompanyIDField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Enabled {
            get {
                return this.EnabledField;
            }
            set {
                this.EnabledField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime InactiveDate {
            get {
                return this.InactiveDateField;
            }
            set {
                this.InactiveDateField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public XML_CardReaderGroup[] ReaderGroups {
            get {
                return this.ReaderGroupsField;
            }
            set {
                this.ReaderGroupsField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public XML_CardReader[] Readers {
            get {
                return this.ReadersField;
            }
            set {
                this.ReadersField = value;
            }
        }

        /// <summary>
        /// Defaults to false on a new object and when the element is absent from the XML, so a
        /// missing element reads as "not valid".
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Valid {
            get {
                return this.ValidField;
            }
            set {
                this.ValidField = value;
            }
        }
    }

    /// <summary>
    /// XML_CardInfo class
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="XML_CardInfo", Namespace="http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    public class XML_CardInfo : object, global::System.Runtime.Serialization.IExtensibleDataObject {

        /// <summary>
        /// Extension store for card records; unrecognised card elements survive a read-then-write
        /// pass here.
        /// </summary>
        private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        /// <summary>
        /// Active is stored separately from ActiveDate and ExpiryDate and is not derived from them;
        /// a card can be marked active with an expiry date in the past.
        /// </summary>
        private bool ActiveField;

        private System.DateTime ActiveDateField;

        private int AgencyCodeField;

        private int BadgeFormatIDField;

        /// <summary>
        /// The enum's zero value is what a new or partly deserialized record holds until CardFormat
        /// is set.
        /// </summary>
        private QUARIRIA.MessageQueues.Constants.enCardFormat CardFormatField;

        private int CardIDField;

        private string CardIdentifierField;

        /// <summary>
        /// A byte limits the issue level to 0–255; an int such as 300 cast to byte in an unchecked
        /// context wraps to 44, and in a checked context throws instead.
        /// </summary>
        private byte CardIssueLevelField;

        /// <summary>
        /// Held both as an int and as CardNumberString with no code keeping them equal; the int
        /// drops leading zeros ("00123" becomes 123) and cannot hold numbers beyond 2,147,483,647,
        /// which the string can.
        /// </summary>
        private int CardNumberField;

        private string CardNumberStringField;

        private int CredentialSeriesCodeField;

        private int CustomerCodeField;

        private int EncryptionField;

        private System.DateTime ExpiryDateField;

        /// <summary>
        /// A string keeps every digit, unlike the int PIN field below; the two are set
        /// independently.
        /// </summary>
        private string ExtendedPINField;

        private string IDSCodeField;

        private string InactiveCommentField;

        private int OrganisationAssociationField;

        private int OrganisationCategoryField;

        private int OrganisationIdentifierField;

        /// <summary>
        /// An int cannot keep leading zeros, so a PIN entered as "0042" is stored as 42 and cannot
        /// be told apart from "42".
        /// </summary>
        private int PINField;

        private int SystemCodeField;

        private int UnitIDCodeField;

        public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        /// <summary>
        /// The setter only stores the flag; no date or comment is touched when it changes.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Active {
            get {
                return this.ActiveField;
            }
            set {
                this.ActiveField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime ActiveDate {
            get {
                return this.ActiveDateField;
            }
            set {
                this.ActiveDateField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int AgencyCode {
            get {
                return this.AgencyCodeField;
            }
            set {
                this.AgencyCodeField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int BadgeFormatID {
            get {
                return this.BadgeFormatIDField;
            }
            set {
                this.BadgeFormatIDField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public QUARIRIA.MessageQueues.Constants.enCardFormat CardFormat {
            get {
                return this.CardFormatField;
            }
            set {
                this.CardFormatField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int CardID {
            get {
                return this.CardIDField;
            }
            set {
                this.CardIDField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string CardIdentifier {
            get {
                return this.CardIdentifierField;
            }
            set {
                this.CardIdentifierField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public byte CardIssueLevel {
            get {
                return this.CardIssueLevelField;
            }
            set {
                this.CardIssueLevelField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int CardNumber {
            get {
                return this.CardNumberField;
            }
            set {
                this.CardNumberField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string CardNumberString {
            get {
                return this.CardNumberStringField;
            }
            set {
                this.CardNumberStringField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int CredentialSeriesCode {
            get {
                return this.CredentialSeriesCodeField;
            }
            set {
                this.CredentialSeriesCodeField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int CustomerCode {
            get {
                return this.CustomerCodeField;
            }
            set {
                this.CustomerCodeField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Encryption {
            get {
                return this.EncryptionField;
            }
            set {
                this.EncryptionField = value;
            }
        }

        /// <summary>
        /// Unset expiry dates hold DateTime.MinValue rather than null, so a check such as "expiry
        /// before now" is true for a card whose expiry was never filled in.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime ExpiryDate {
            get {
                return this.ExpiryDateField;
            }
            set {
                this.ExpiryDateField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string ExtendedPIN {
            get {
                return this.ExtendedPINField;
            }
            set {
                this.ExtendedPINField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string IDSCode {
            get {
                return this.IDSCodeField;
            }
            set {
                this.IDSCodeField = value;
            }
        }

        /// <summary>
        /// Free text kept alongside Active; nothing clears it when the card becomes active again.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string InactiveComment {
            get {
                return this.InactiveCommentField;
            }
            set {
                this.InactiveCommentField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int OrganisationAssociation {
            get {
                return this.OrganisationAssociationField;
            }
            set {
                this.OrganisationAssociationField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int OrganisationCategory {
            get {
                return this.OrganisationCategoryField;
            }
            set {
                this.OrganisationCategoryField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int OrganisationIdentifier {
            get {
                return this.OrganisationIdentifierField;
            }
            set {
                this.OrganisationIdentifierField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int PIN {
            get {
                return this.PINField;
            }
            set {
                this.PINField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int SystemCode {
            get {
                return this.SystemCodeField;
            }
            set {
                this.SystemCodeField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int UnitIDCode {
            get {
                return this.UnitIDCodeField;
            }
            set {
                this.UnitIDCodeField = value;
            }
        }
    }

    /// <summary>
    /// XML_CardIntrusionArea class
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="XML_CardIntrusionArea", Namespace="http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    public class XML_CardIntrusionArea : object, global::System.Runtime.Serialization.IExtensibleDataObject {

        /// <summary>
        /// Extension store for intrusion area records.
        /// </summary>
        private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        /// <summary>
        /// Same key layout as the access group record (AccessID, CardID, CompanyID) with an area ID
        /// in place of the group ID, but no nested reader arrays.
        /// </summary>
        private int AccessIDField;

        private System.DateTime ActiveDateField;

        private string AreaDescriptionField;

        private int AreaIDField;

        private int CardIDField;

        private int CompanyIDField;

        private bool EnabledField;

        /// <summary>
        /// Defaults to DateTime.MinValue when unset; as with the other records, ActiveDate and
        /// InactiveDate are not checked against each other.
        /// </summary>
        private System.DateTime InactiveDateField;

        private bool ValidField;

        public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int AccessID {
            get {
                return this.AccessIDField;
            }
            set {
                this.AccessIDField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime ActiveDate {
            get {
                return this.ActiveDateField;
            }
            set {
                this.ActiveDateField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string AreaDescription {
            get {
                return this.AreaDescriptionField;
            }
            set {
                this.AreaDescriptionField = value;
            }
        }

        /// <summary>
        /// The area key; AreaDescription travels with it as plain text and is not looked up from
        /// it, so a renamed area keeps its old description until the record is rebuilt.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int AreaID {
            get {
                return this.AreaIDField;
            }
            set {
                this.AreaIDField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int CardID {
            get {
                return this.CardIDField;
            }
            set {
                this.CardIDField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int CompanyID {
            get {
                return this.CompanyIDField;
            }
            set {
                this.CompanyIDField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Enabled {
            get {
                return this.EnabledField;
            }
            set {
                this.EnabledField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime InactiveDate {
            get {
                return this.InactiveDateField;
            }
            set {
                this.InactiveDateField = value;
            }
        }

        /// <summary>
        /// Independent of Enabled and of the dates; defaults to false when the element is missing.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Valid {
            get {
                return this.ValidField;
            }
            set {
                this.ValidField = value;
            }
        }
    }

    /// <summary>
    /// XML_PersonalData class
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="XML_PersonalData", Namespace="http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    public class XML_PersonalData : object, global::System.Runtime.Serialization.IExtensibleDataObject {

        /// <summary>
        /// Extension store for personal data entries.
        /// </summary>
        private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        /// <summary>
        /// Free-form value paired with Title; both are strings and either may be null after
        /// deserialization if its element is absent.
        /// </summary>
        private string DataField;

        private int PersonalDataIDField;

        private string TitleField;

        public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Data {
            get {
                return this.DataField;
            }
            set {
                this.DataField = value;
            }
        }

        /// <summary>
        /// The only numeric member of this record; 0 when missing from the XML.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int PersonalDataID {
            get {
                return this.PersonalDataIDField;
            }
            set {
                this.PersonalDataIDField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Title {
            get {
                return this.TitleField;
            }
            set {
                this.TitleField = value;
            }
        }
    }

    /// <summary>
    /// XML_CardReaderGroup class
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="XML_CardReaderGroup", Namespace="http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    public class XML_CardReaderGroup : object, global::System.Runtime.Serialization.IExtensibleDataObject {

        /// <summary>
        /// Extension store for reader group records.
        /// </summary>
        private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private int AccessIDField;

        private System.DateTime ActiveDateField;

        private int CardIDField;

        private int CompanyIDField;

        private bool EnabledField;

        private System.DateTime InactiveDateField;

        private string ReaderGroupDescriptionField;

        private int ReaderGroupIDField;

        /// <summary>
        /// The description is carried as text next to TimeCodeID rather than resolved from it, so
        /// the two can disagree if only one is updated.
        /// </summary>
        private string TimeCodeDescriptionField;

        /// <summary>
        /// A time code is attached to each reader group grant, in the same way XML_CardReader
        /// attaches one to each single-reader grant.
        /// </summary>
        private int TimeCodeIDField;

        private bool ValidField;

        public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int AccessID {
            get {
                return this.AccessIDField;
            }
            set {
                this.AccessIDField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime ActiveDate {
            get {
                return this.ActiveDateField;
            }
            set {
                this.ActiveDateField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int CardID {
            get {
                return this.CardIDField;
            }
            set {
                this.CardIDField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int CompanyID {
            get {
                return this.CompanyIDField;
            }
            set {
                this.CompanyIDField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Enabled {
            get {
                return this.EnabledField;
            }
            set {
                this.EnabledField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime InactiveDate {
            get {
                return this.InactiveDateField;
            }
            set {
                this.InactiveDateField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string ReaderGroupDescription {
            get {
                return this.ReaderGroupDescriptionField;
            }
            set {
                this.ReaderGroupDescriptionField = value;
            }
        }

        /// <summary>
        /// The group key; the same ReaderGroupID can appear under the holder and under several
        /// access groups, each with its own dates and flags.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int ReaderGroupID {
            get {
                return this.ReaderGroupIDField;
            }
            set {
                this.ReaderGroupIDField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string TimeCodeDescription {
            get {
                return this.TimeCodeDescriptionField;
            }
            set {
                this.TimeCodeDescriptionField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int TimeCodeID {
            get {
                return this.TimeCodeIDField;
            }
            set {
                this.TimeCodeIDField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Valid {
            get {
                return this.ValidField;
            }
            set {
                this.ValidField = value;
            }
        }
    }

    /// <summary>
    /// XML_CardReader class
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="XML_CardReader", Namespace="http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    public class XML_CardReader : object, global::System.Runtime.Serialization.IExtensibleDataObject {

        /// <summary>
        /// Extension store for reader records.
        /// </summary>
        private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        /// <summary>
        /// Same key and date layout as XML_CardReaderGroup, with ReaderID and ReaderDescription in
        /// place of the group fields.
        /// </summary>
        private int AccessIDField;

        private System.DateTime ActiveDateField;

        private int CardIDField;

        private int CompanyIDField;

        private bool EnabledField;

        /// <summary>
        /// Defaults to DateTime.MinValue when unset; nothing here compares it with ActiveDate.
        /// </summary>
        private System.DateTime InactiveDateField;

        private string ReaderDescriptionField;

        private int ReaderIDField;

        private string TimeCodeDescriptionField;

        private int TimeCodeIDField;

        private bool ValidField;

        public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int AccessID {
            get {
                return this.AccessIDField;
            }
            set {
                this.AccessIDField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime ActiveDate {
            get {
                return this.ActiveDateField;
            }
            set {
                this.ActiveDateField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int CardID {
            get {
                return this.CardIDField;
            }
            set {
                this.CardIDField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int CompanyID {
            get {
                return this.CompanyIDField;
            }
            set {
                this.CompanyIDField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Enabled {
            get {
                return this.EnabledField;
            }
            set {
                this.EnabledField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime InactiveDate {
            get {
                return this.InactiveDateField;
            }
            set {
                this.InactiveDateField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string ReaderDescription {
            get {
                return this.ReaderDescriptionField;
            }
            set {
                this.ReaderDescriptionField = value;
            }
        }

        /// <summary>
        /// The reader key; a reader granted directly and again through a group appears in both
        /// arrays with separate Enabled and Valid values.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int ReaderID {
            get {
                return this.ReaderIDField;
            }
            set {
                this.ReaderIDField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string TimeCodeDescription {
            get {
                return this.TimeCodeDescriptionField;
            }
            set {
                this.TimeCodeDescriptionField = value;
            }
        }

        /// <summary>
        /// 0 when the element is absent, with TimeCodeDescription then null.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int TimeCodeID {
            get {
                return this.TimeCodeIDField;
            }
            set {
                this.TimeCodeIDField = value;
            }
        }

        /// <summary>
        /// Independent of Enabled and the dates; the final member in ordinal order, so it is
        /// written last.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Valid {
            get {
                return this.ValidField;
            }
            set {
                this.ValidField = value;
            }
        }
    }
}
