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
    /// XML_AlarmRequest
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_AlarmRequest", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_AlarmRequest : QUARIRIA.XMLSchemaLibrary.Pagination
    {
        private QUARIRIA.MessageQueues.Constants.enAlarmSearchMethod AlarmSearchMethodField;

        private System.DateTime SearchAlarmDateTimeField;

        private QUARIRIA.MessageQueues.Constants.enDeviceTypes SearchAlarmDeviceTypeField;

        private QUARIRIA.MessageQueues.Constants.enAlarmStatus SearchAlarmStatusField;

        private string SearchAlarmTextField;

        /// <summary>
        /// AlarmSearchMethod
        /// </summary>
        [DataMember]
        public QUARIRIA.MessageQueues.Constants.enAlarmSearchMethod AlarmSearchMethod
        {
            get
            {
                return this.AlarmSearchMethodField;
            }
            set
            {
                this.AlarmSearchMethodField = value;
            }
        }

        /// <summary>
        /// SearchAlarmDateTime
        /// </summary>
        [DataMember]
        public System.DateTime SearchAlarmDateTime
        {
            get
            {
                return this.SearchAlarmDateTimeField;
            }
            set
            {
                this.SearchAlarmDateTimeField = value;
            }
        }

        /// <summary>
        /// SearchAlarmDeviceType
        /// </summary>
        [DataMember]
        public QUARIRIA.MessageQueues.Constants.enDeviceTypes SearchAlarmDeviceType
        {
            get
            {
                return this.SearchAlarmDeviceTypeField;
            }
            set
            {
                this.SearchAlarmDeviceTypeField = value;
            }
        }

        /// <summary>
        /// SearchAlarmStatus
        /// </summary>
        [DataMember]
        public QUARIRIA.MessageQueues.Constants.enAlarmStatus SearchAlarmStatus
        {
            get
            {
                return this.SearchAlarmStatusField;
            }
            set
            {
                this.SearchAlarmStatusField = value;
            }
        }

        /// <summary>
        /// SearchAlarmText
        /// </summary>
        [DataMember]
        public string SearchAlarmText
        {
            get
            {
                return this.SearchAlarmTextField;
            }
            set
            {
                this.SearchAlarmTextField = value;
            }
        }
    }
}
