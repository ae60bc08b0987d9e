#pragma warning disable CS1591
#pragma warning disable IDE1006

namespace QUARIRIA.XMLSchemaLibrary
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;

    /// <summary>
    /// XML_CardHolderRequest
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_CardHolderRequest", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_CardHolderRequest : QUARIRIA.XMLSchemaLibrary.Pagination
    {
        private System.DateTime ActiveDateTimeField;

        private string[] ArgumentsField;

        private System.DateTime InactiveDateTimeField;

        private bool IncludeCardAccessRightsField;

        private bool IncludeCardDataField;

        private bool IncludeImageDataField;

        private bool IncludePersonalDataField;

        private QUARIRIA.MessageQueues.Constants.enSearchCardStatus SearchCardStatusField;

        private QUARIRIA.MessageQueues.Constants.enSearchMethod SearchMethodField;

        private QUARIRIA.MessageQueues.Constants.enSearchMethod SearchOperandField;

        /// <summary>
        /// ActiveDateTime
        /// </summary>
        [DataMember]
        public System.DateTime ActiveDateTime
        {
            get
            {
                return this.ActiveDateTimeField;
            }
            set
            {
                this.ActiveDateTimeField = value;
            }
        }

        /// <summary>
        /// Arguments
        /// </summary>
        [DataMember]
        public string[] Arguments
        {
            get
            {
                return this.ArgumentsField;
            }
            set
            {
                this.ArgumentsField = value;
            }
        }

        /// <summary>
        /// InactiveDateTime
        /// </summary>
        [DataMember]
        public System.DateTime InactiveDateTime
        {
            get
            {
                return this.InactiveDateTimeField;
            }
            set
            {
                this.InactiveDateTimeField = value;
            }
        }

        /// <summary>
        /// IncludeCardAccessRights
        /// </summary>
        [DataMember]
        public bool IncludeCardAccessRights
        {
            get
            {
                return this.IncludeCardAccessRightsField;
            }
            set
            {
                this.IncludeCardAccessRightsField = value;
            }
        }

        /// <summary>
        /// IncludeCardData
        /// </summary>
        [DataMember]
        public bool IncludeCardData
        {
            get
            {
                return this.IncludeCardDataField;
            }
            set
            {
                this.IncludeCardDataField = value;
            }
        }

        /// <summary>
        /// IncludeImageData
        /// </summary>
        [DataMember]
        public bool IncludeImageData
        {
            get
            {
                return this.IncludeImageDataField;
            }
            set
            {
                this.IncludeImageDataField = value;
            }
        }

        /// <summary>
        /// IncludePersonalData
        /// </summary>
        [DataMember]
        public bool IncludePersonalData
        {
            get
            {
                return this.IncludePersonalDataField;
            }
            set
            {
                this.IncludePersonalDataField = value;
            }
        }

        /// <summary>
        /// SearchCardStatus
        /// </summary>
        [DataMember]
        public QUARIRIA.MessageQueues.Constants.enSearchCardStatus SearchCardStatus
        {
            get
            {
                return this.SearchCardStatusField;
            }
            set
            {
                this.SearchCardStatusField = value;
            }
        }

        /// <summary>
        /// SearchMethod
        /// </summary>
        [DataMember]
        public QUARIRIA.MessageQueues.Constants.enSearchMethod SearchMethod
        {
            get
            {
                return this.SearchMethodField;
            }
            set
            {
                this.SearchMethodField = value;
            }
        }

        /// <summary>
        /// SearchOperand
        /// </summary>
        [DataMember]
        public QUARIRIA.MessageQueues.Constants.enSearchMethod SearchOperand
        {
            get
            {
                return this.SearchOperandField;
            }
            set
            {
                this.SearchOperandField = value;
            }
        }
    }
}
