#pragma warning disable CS1591
#pragma warning disable IDE1006

namespace QUARIRIA.XMLSchemaLibrary
{
    using QUARIRIA.MessageQueues.Constants;
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;

    /// <summary>
    /// XML_ImportDataCardHolderDocument
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_ImportDataCardHolderDocument", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_ImportDataCardHolderDocument : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public XML_ImportDataCardHolder[] CardHolderImportData { get; set; }

        [DataMember]
        public bool ImportDataImmediately { get; set; }
    }

    /// <summary>
    /// XML_ImportDataCardHolderStatusDocument
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_ImportDataCardHolderStatusDocument", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_ImportDataCardHolderStatusDocument : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string BatchReference { get; set; }

        [DataMember]
        public XML_ImportDataCardHolderStatus[] CardHolderImportStatus { get; set; }
    }

    /// <summary>
    /// XML_ImportDataPersonalData
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_ImportDataPersonalData", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_ImportDataPersonalData : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string Data { get; set; }

        [DataMember]
        public int PersonalDataID { get; set; }
    }

    /// <summary>
    /// XML_ImportRecordRequest
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_ImportRecordRequest", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_ImportRecordRequest : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }

    /// <summary>
    /// XML_EditAccessCodeDocument
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_EditAccessCodeDocument", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_EditAccessCodeDocument : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public int AccessCodeID { get; set; }

        [DataMember]
        public string AccessCodeName { get; set; }

        [DataMember]
        public int CompanyID { get; set; }

        [DataMember]
        public enEditMode EditModeEnumerated { get; set; }

        [DataMember]
        public XML_EditReaderGroup[] ReaderGroups { get; set; }

        [DataMember]
        public XML_EditReader[] Readers { get; set; }
    }

    /// <summary>
    /// XML_EditReaderGroup
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_EditReaderGroup", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_EditReaderGroup : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public int ReaderGroupID { get; set; }
    }
}
