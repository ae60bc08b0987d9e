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
    /// XML_Activity
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_Activity", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_Activity : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public bool AckedFlag { get; set; }

        [DataMember]
        public int AlarmID { get; set; }

        [DataMember]
        public int CardHolderID { get; set; }

        [DataMember]
        public int CardNumber { get; set; }

        [DataMember]
        public bool ClearedFlag { get; set; }

        [DataMember]
        public int DeviceID { get; set; }

        [DataMember]
        public enDeviceTypes DeviceTypeEnumerated { get; set; }

        [DataMember]
        public bool ResetFlag { get; set; }

        [DataMember]
        public int ResponseMnemonic { get; set; }

        [DataMember]
        public System.DateTime When { get; set; }

        [DataMember]
        public string Where { get; set; }

        [DataMember]
        public who Who { get; set; }
    }

    /// <summary>
    /// XML_ActivityDocument
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_ActivityDocument", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_ActivityDocument : QUARIRIA.XMLSchemaLibrary.Pagination
    {
        [DataMember]
        public XML_Activity[] Activities { get; set; }
    }

    /// <summary>
    /// XML_AlarmDocument
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_AlarmDocument", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_AlarmDocument : QUARIRIA.XMLSchemaLibrary.Pagination
    {
        [DataMember]
        public XML_Alarm[] Alarms { get; set; }
    }

    /// <summary>
    /// XML_CardHolderDocument
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_CardHolderDocument", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_CardHolderDocument : QUARIRIA.XMLSchemaLibrary.Pagination
    {
        [DataMember]
        public XML_CardHolder[] CardHolders { get; set; }
    }

    /// <summary>
    /// who: the cardholder or operator an alarm or activity names
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "who", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class who : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }
    }
}
