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
    /// XML_Alarm
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_Alarm", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_Alarm : System.Runtime.Serialization.IExtensibleDataObject
    {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private System.DateTime AckDateField;

        private string AckUserNameField;

        private QUARIRIA.MessageQueues.Constants.enAlarmActivtityCategory ActivityCategoryField;

        private int AlarmIDField;

        private QUARIRIA.MessageQueues.Constants.enAlarmStatus AlarmStatusField;

        private string CardIdentifierField;

        private string CardNumberStringField;

        private int ColorField;

        private string CompanyField;

        private int CompanyIDField;

        private QUARIRIA.MessageQueues.Constants.enDeviceTypes DeviceTypeEnumeratedField;

        private bool EventOnlyField;

        private string LocationField;

        private int PriorityField;

        private string WhatField;

        private System.DateTime WhenField;

        private string WhereField;

        private who WhoField;

        /// <summary>
        /// ExtensionData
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
        /// AckDate
        /// </summary>
        [DataMember]
        public System.DateTime AckDate
        {
            get
            {
                return this.AckDateField;
            }
            set
            {
                this.AckDateField = value;
            }
        }

        /// <summary>
        /// AckUserName
        /// </summary>
        [DataMember]
        public string AckUserName
        {
            get
            {
                return this.AckUserNameField;
            }
            set
            {
                this.AckUserNameField = value;
            }
        }

        /// <summary>
        /// ActivityCategory
        /// </summary>
        [DataMember]
        public QUARIRIA.MessageQueues.Constants.enAlarmActivtityCategory ActivityCategory
        {
            get
            {
                return this.ActivityCategoryField;
            }
            set
            {
                this.ActivityCategoryField = value;
            }
        }

        /// <summary>
        /// AlarmID
        /// </summary>
        [DataMember]
        public int AlarmID
        {
            get
            {
                return this.AlarmIDField;
            }
            set
            {
                this.AlarmIDField = value;
            }
        }

        /// <summary>
        /// AlarmStatus
        /// </summary>
        [DataMember]
        public QUARIRIA.MessageQueues.Constants.enAlarmStatus AlarmStatus
        {
            get
            {
                return this.AlarmStatusField;
            }
            set
            {
                this.AlarmStatusField = value;
            }
        }

        /// <summary>
        /// CardIdentifier
        /// </summary>
        [DataMember]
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
        /// CardNumberString
        /// </summary>
        [DataMember]
        public string CardNumberString
        {
            get
            {
                return this.CardNumberStringField;
            }
            set
            {
                this.CardNumberStringField = value;
            }
        }

        /// <summary>
        /// Color
        /// </summary>
        [DataMember]
        public int Color
        {
            get
            {
                return this.ColorField;
            }
            set
            {
                this.ColorField = value;
            }
        }

        /// <summary>
        /// Company
        /// </summary>
        [DataMember]
        public string Company
        {
            get
            {
                return this.CompanyField;
            }
            set
            {
                this.CompanyField = value;
            }
        }

        /// <summary>
        /// CompanyID
        /// </summary>
        [DataMember]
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
        /// DeviceTypeEnumerated
        /// </summary>
        [DataMember]
        public QUARIRIA.MessageQueues.Constants.enDeviceTypes DeviceTypeEnumerated
        {
            get
            {
                return this.DeviceTypeEnumeratedField;
            }
            set
            {
                this.DeviceTypeEnumeratedField = value;
            }
        }

        /// <summary>
        /// EventOnly
        /// </summary>
        [DataMember]
        public bool EventOnly
        {
            get
            {
                return this.EventOnlyField;
            }
            set
            {
                this.EventOnlyField = value;
            }
        }

        /// <summary>
        /// Location
        /// </summary>
        [DataMember]
        public string Location
        {
            get
            {
                return this.LocationField;
            }
            set
            {
                this.LocationField = value;
            }
        }

        /// <summary>
        /// Priority
        /// </summary>
        [DataMember]
        public int Priority
        {
            get
            {
                return this.PriorityField;
            }
            set
            {
                this.PriorityField = value;
            }
        }

        /// <summary>
        /// What
        /// </summary>
        [DataMember]
        public string What
        {
            get
            {
                return this.WhatField;
            }
            set
            {
                this.WhatField = value;
            }
        }

        /// <summary>
        /// When
        /// </summary>
        [DataMember]
        public System.DateTime When
        {
            get
            {
                return this.WhenField;
            }
            set
            {
                this.WhenField = value;
            }
        }

        /// <summary>
        /// Where
        /// </summary>
        [DataMember]
        public string Where
        {
            get
            {
                return this.WhereField;
            }
            set
            {
                this.WhereField = value;
            }
        }

        /// <summary>
        /// Who
        /// </summary>
        [DataMember]
        public who Who
        {
            get
            {
                return this.WhoField;
            }
            set
            {
                this.WhoField = value;
            }
        }
    }
}
