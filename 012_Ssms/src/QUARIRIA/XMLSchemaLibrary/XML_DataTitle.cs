#pragma warning disable CS1591
#pragma warning disable IDE1006

namespace QUARIRIA.XMLSchemaLibrary
{
    using QUARIRIA.MessageQueues.Constants;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;

    /// <summary>
    /// XML_DataTitle
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "XML_DataTitle", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [DebuggerStepThrough]
    public class XML_DataTitle : System.Runtime.Serialization.IExtensibleDataObject
    {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private QUARIRIA.MessageQueues.Constants.enCategoryType CategoryTypeField;

        private string DataTitleField;

        private int DataTitleIDField;

        private QUARIRIA.MessageQueues.Constants.enFieldType FieldTypeField;

        private bool MandatoryField;

        private string MaskField;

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
        /// CategoryType
        /// </summary>
        [DataMember]
        public QUARIRIA.MessageQueues.Constants.enCategoryType CategoryType
        {
            get
            {
                return this.CategoryTypeField;
            }
            set
            {
                this.CategoryTypeField = value;
            }
        }

        /// <summary>
        /// DataTitle
        /// </summary>
        [DataMember]
        public string DataTitle
        {
            get
            {
                return this.DataTitleField;
            }
            set
            {
                this.DataTitleField = value;
            }
        }

        /// <summary>
        /// DataTitleID
        /// </summary>
        [DataMember]
        public int DataTitleID
        {
            get
            {
                return this.DataTitleIDField;
            }
            set
            {
                this.DataTitleIDField = value;
            }
        }

        /// <summary>
        /// FieldType
        /// </summary>
        [DataMember]
        public QUARIRIA.MessageQueues.Constants.enFieldType FieldType
        {
            get
            {
                return this.FieldTypeField;
            }
            set
            {
                this.FieldTypeField = value;
            }
        }

        /// <summary>
        /// Mandatory
        /// </summary>
        [DataMember]
        public bool Mandatory
        {
            get
            {
                return this.MandatoryField;
            }
            set
            {
                this.MandatoryField = value;
            }
        }

        /// <summary>
        /// Mask
        /// </summary>
        [DataMember]
        public string Mask
        {
            get
            {
                return this.MaskField;
            }
            set
            {
                this.MaskField = value;
            }
        }
    }
}
