#pragma warning disable CS1591
#pragma warning disable IDE1006

namespace QUARIRIA.XMLSchemaLibrary
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;

    /// <summary>
    /// Pagination
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "Pagination", Namespace = "http://schemas.datacontract.org/2004/07/QUARIRIA.XMLSchemaLibrary")]
    [KnownType(typeof(QUARIRIA.XMLSchemaLibrary.XML_AlarmDocument))]
    [KnownType(typeof(QUARIRIA.XMLSchemaLibrary.XML_CardHolderRequest))]
    [KnownType(typeof(QUARIRIA.XMLSchemaLibrary.XML_CardHolderDocument))]
    [KnownType(typeof(QUARIRIA.XMLSchemaLibrary.XML_ActivityRequest))]
    [KnownType(typeof(QUARIRIA.XMLSchemaLibrary.XML_ActivityDocument))]
    [KnownType(typeof(QUARIRIA.XMLSchemaLibrary.XML_AlarmRequest))]
    [DebuggerStepThrough]
    public class Pagination : System.Runtime.Serialization.IExtensibleDataObject
    {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private string BookmarkField;

        private int PageSizeField;

        private bool UsePaginationField;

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
        /// Bookmark
        /// </summary>
        [DataMember]
        public string Bookmark
        {
            get
            {
                return this.BookmarkField;
            }
            set
            {
                this.BookmarkField = value;
            }
        }

        /// <summary>
        /// PageSize
        /// </summary>
        [DataMember]
        public int PageSize
        {
            get
            {
                return this.PageSizeField;
            }
            set
            {
                this.PageSizeField = value;
            }
        }

        /// <summary>
        /// UsePagination
        /// </summary>
        [DataMember]
        public bool UsePagination
        {
            get
            {
                return this.UsePaginationField;
            }
            set
            {
                this.UsePaginationField = value;
            }
        }
    }
}
