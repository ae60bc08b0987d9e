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
    /// XML_AlarmDef
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_AlarmDef", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_AlarmDef : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public int AlarmCode { get; set; }

        [DataMember]
        public string AlarmDescription { get; set; }

        [DataMember]
        public int AlarmID { get; set; }

        [DataMember]
        public enAlarmMode AlarmMode { get; set; }
    }

    /// <summary>
    /// XML_DeviceAlarmDef
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_DeviceAlarmDef", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_DeviceAlarmDef : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public XML_AlarmDef[] Alarms { get; set; }
    }

    /// <summary>
    /// XML_AlarmClearRequest
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_AlarmClearRequest", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_AlarmClearRequest : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public enAlarmAction AlarmAction { get; set; }

        [DataMember]
        public int AlarmID { get; set; }

        [DataMember]
        public string Message { get; set; }
    }

    /// <summary>
    /// XML_AlarmStatus
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_AlarmStatus", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_AlarmStatus : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public enAlarmActionStatus AlarmActionStatus { get; set; }

        [DataMember]
        public int AlarmID { get; set; }
    }

    /// <summary>
    /// XML_AlarmActivityCategory
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_AlarmActivityCategory", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_AlarmActivityCategory : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }

    /// <summary>
    /// XML_AlarmCommandLine
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_AlarmCommandLine", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_AlarmCommandLine : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }

    /// <summary>
    /// XML_ExtendedAlarm
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_ExtendedAlarm", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_ExtendedAlarm : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }
}
