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
    /// XML_ActivityRequest
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_ActivityRequest", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_ActivityRequest : QUARIRIA.XMLSchemaLibrary.Pagination
    {
        private QUARIRIA.MessageQueues.Constants.enActivitySearchMethod ActivitySearchMethodField;

        private QUARIRIA.MessageQueues.Constants.enAlarmEventType SearchActivityAlarmEventTypeField;

        private int SearchActivityCardHolderIDField;

        private int SearchActivityCardNumberField;

        private QUARIRIA.MessageQueues.Constants.enClearedFlagStatus SearchActivityClearedStatusField;

        private int SearchActivityCustomerCodeField;

        private System.DateTime SearchActivityDateTimeField;

        private QUARIRIA.MessageQueues.Constants.enDeviceTypes SearchActivityDeviceTypeField;

        private System.DateTime SearchActivityFromDateTimeField;

        private int SearchActivityFromTxnIDField;

        private string SearchActivityTextField;

        private System.DateTime SearchActivityToDateTimeField;

        private QUARIRIA.MessageQueues.Constants.enSortOrder SortOrderField;

        /// <summary>
        /// ActivitySearchMethod
        /// </summary>
        [DataMember]
        public QUARIRIA.MessageQueues.Constants.enActivitySearchMethod ActivitySearchMethod
        {
            get
            {
                return this.ActivitySearchMethodField;
            }
            set
            {
                this.ActivitySearchMethodField = value;
            }
        }

        /// <summary>
        /// SearchActivityAlarmEventType
        /// </summary>
        [DataMember]
        public QUARIRIA.MessageQueues.Constants.enAlarmEventType SearchActivityAlarmEventType
        {
            get
            {
                return this.SearchActivityAlarmEventTypeField;
            }
            set
            {
                this.SearchActivityAlarmEventTypeField = value;
            }
        }

        /// <summary>
        /// SearchActivityCardHolderID
        /// </summary>
        [DataMember]
        public int SearchActivityCardHolderID
        {
            get
            {
                return this.SearchActivityCardHolderIDField;
            }
            set
            {
                this.SearchActivityCardHolderIDField = value;
            }
        }

        /// <summary>
        /// SearchActivityCardNumber
        /// </summary>
        [DataMember]
        public int SearchActivityCardNumber
        {
            get
            {
                return this.SearchActivityCardNumberField;
            }
            set
            {
                this.SearchActivityCardNumberField = value;
            }
        }

        /// <summary>
        /// SearchActivityClearedStatus
        /// </summary>
        [DataMember]
        public QUARIRIA.MessageQueues.Constants.enClearedFlagStatus SearchActivityClearedStatus
        {
            get
            {
                return this.SearchActivityClearedStatusField;
            }
            set
            {
                this.SearchActivityClearedStatusField = value;
            }
        }

        /// <summary>
        /// SearchActivityCustomerCode
        /// </summary>
        [DataMember]
        public int SearchActivityCustomerCode
        {
            get
            {
                return this.SearchActivityCustomerCodeField;
            }
            set
            {
                this.SearchActivityCustomerCodeField = value;
            }
        }

        /// <summary>
        /// SearchActivityDateTime
        /// </summary>
        [DataMember]
        public System.DateTime SearchActivityDateTime
        {
            get
            {
                return this.SearchActivityDateTimeField;
            }
            set
            {
                this.SearchActivityDateTimeField = value;
            }
        }

        /// <summary>
        /// SearchActivityDeviceType
        /// </summary>
        [DataMember]
        public QUARIRIA.MessageQueues.Constants.enDeviceTypes SearchActivityDeviceType
        {
            get
            {
                return this.SearchActivityDeviceTypeField;
            }
            set
            {
                this.SearchActivityDeviceTypeField = value;
            }
        }

        /// <summary>
        /// SearchActivityFromDateTime
        /// </summary>
        [DataMember]
        public System.DateTime SearchActivityFromDateTime
        {
            get
            {
                return this.SearchActivityFromDateTimeField;
            }
            set
            {
                this.SearchActivityFromDateTimeField = value;
            }
        }

        /// <summary>
        /// SearchActivityFromTxnID
        /// </summary>
        [DataMember]
        public int SearchActivityFromTxnID
        {
            get
            {
                return this.SearchActivityFromTxnIDField;
            }
            set
            {
                this.SearchActivityFromTxnIDField = value;
            }
        }

        /// <summary>
        /// SearchActivityText
        /// </summary>
        [DataMember]
        public string SearchActivityText
        {
            get
            {
                return this.SearchActivityTextField;
            }
            set
            {
                this.SearchActivityTextField = value;
            }
        }

        /// <summary>
        /// SearchActivityToDateTime
        /// </summary>
        [DataMember]
        public System.DateTime SearchActivityToDateTime
        {
            get
            {
                return this.SearchActivityToDateTimeField;
            }
            set
            {
                this.SearchActivityToDateTimeField = value;
            }
        }

        /// <summary>
        /// SortOrder
        /// </summary>
        [DataMember]
        public QUARIRIA.MessageQueues.Constants.enSortOrder SortOrder
        {
            get
            {
                return this.SortOrderField;
            }
            set
            {
                this.SortOrderField = value;
            }
        }
    }
}
