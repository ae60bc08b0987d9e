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
    /// XML_Device
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_Device", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_Device : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public int CompanyID { get; set; }

        [DataMember]
        public string DeviceDescription { get; set; }

        [DataMember]
        public int DeviceID { get; set; }
    }

    /// <summary>
    /// XML_DeviceType
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_DeviceType", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_DeviceType : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }

    /// <summary>
    /// XML_DeviceStatus
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_DeviceStatus", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_DeviceStatus : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }

    /// <summary>
    /// XML_DeviceRequest
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_DeviceRequest", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_DeviceRequest : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public int DeviceID { get; set; }

        [DataMember]
        public enDeviceTypes DeviceType { get; set; }
    }

    /// <summary>
    /// XML_DeviceCommand
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_DeviceCommand", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_DeviceCommand : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public XML_CommandType[] Commands { get; set; }
    }

    /// <summary>
    /// XML_CommandType
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_CommandType", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_CommandType : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public int CommandCode { get; set; }

        [DataMember]
        public string CommandDescription { get; set; }

        [DataMember]
        public int CommandID { get; set; }

        [DataMember]
        public string TailInfoOption { get; set; }

        [DataMember]
        public int TailStructureNumber { get; set; }
    }

    /// <summary>
    /// XML_GetDeviceCommandRequest
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_GetDeviceCommandRequest", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_GetDeviceCommandRequest : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public enCommandType CommandType { get; set; }

        [DataMember]
        public int DeviceID { get; set; }

        [DataMember]
        public enDeviceTypes DeviceType { get; set; }
    }

    /// <summary>
    /// XML_SendDeviceCommandRequest
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_SendDeviceCommandRequest", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_SendDeviceCommandRequest : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public int CommandCode { get; set; }

        [DataMember]
        public enCommandType CommandType { get; set; }

        [DataMember]
        public int DeviceID { get; set; }

        [DataMember]
        public enDeviceTypes DeviceType { get; set; }

        [DataMember]
        public string TailInfoOption { get; set; }

        [DataMember]
        public int TailStructureNumber { get; set; }

        [DataMember]
        public int Value1 { get; set; }

        [DataMember]
        public string Value2 { get; set; }
    }

    /// <summary>
    /// XML_RenameRequest
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_RenameRequest", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_RenameRequest : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public int DeviceID { get; set; }

        [DataMember]
        public string DeviceName { get; set; }

        [DataMember]
        public enDeviceTypes DeviceType { get; set; }
    }

    /// <summary>
    /// XML_PCDoorControlRequest
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_PCDoorControlRequest", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_PCDoorControlRequest : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public int CardHolderID { get; set; }

        [DataMember]
        public int CardNumber { get; set; }

        [DataMember]
        public int DeviceNumber { get; set; }

        [DataMember]
        public enPCDoorControlAction DoorControlAction { get; set; }

        [DataMember]
        public int DoorControlUnitID { get; set; }

        [DataMember]
        public int NodeID { get; set; }
    }

    /// <summary>
    /// XML_EditReaderGroupDocument
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_EditReaderGroupDocument", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_EditReaderGroupDocument : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public int CompanyID { get; set; }

        [DataMember]
        public enEditMode EditModeEnumerated { get; set; }

        [DataMember]
        public int ReaderGroupID { get; set; }

        [DataMember]
        public string ReaderGroupName { get; set; }

        [DataMember]
        public XML_EditReader[] Readers { get; set; }
    }

    /// <summary>
    /// XML_EditReader
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_EditReader", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_EditReader : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public int ReaderID { get; set; }
    }

    /// <summary>
    /// XML_EditFloorGroupDocument
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_EditFloorGroupDocument", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_EditFloorGroupDocument : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public int CompanyID { get; set; }

        [DataMember]
        public enEditMode EditModeEnumerated { get; set; }

        [DataMember]
        public int FloorGroupID { get; set; }

        [DataMember]
        public string FloorGroupName { get; set; }

        [DataMember]
        public XML_EditFloor[] Floors { get; set; }
    }

    /// <summary>
    /// XML_EditFloor
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_EditFloor", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_EditFloor : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public int FloorID { get; set; }
    }
}
