/*
 * Table and column names for the connect database, grouped into import tables, import columns and
 * XML property columns. Being const, each value is copied into calling code at compile time, so a
 * changed name only takes effect where that code is rebuilt.
 */
namespace SSMS.Driver.Protocol.DataConnect.Infrastructure
{
    internal static class DataConnectSchema
    {
        // table names in connect database
        public const string DataImport = "DataImportTable";
        public const string UdfImport = "UserDefinedDataImportTable";
        public const string CardInfoXml = "CardInfoXmlPropertiesTable";

        // import table columns
        public const string Col_ID = "ID";
        public const string Col_RecordCount = "RecordCount";
        public const string Col_RecordRequest = "RecordRequest";
        public const string Col_RecordStatus = "RecordStatus";
        public const string Col_ErrorMessage = "ErrorMessage";
        public const string Col_FirstName = "FirstName";
        public const string Col_LastName = "LastName";
        public const string Col_EmployeeRef = "EmployeeReference";
        public const string Col_CompanyId = "CompanyID";

        // XML properties table columns
        public const string Col_XmlProperties = "XmlProperties";
        public const string Col_CardInfoId = "CardInfoID";
        /// <summary>
        /// Holds the same string as CardInfoXml.
        /// </summary>
        public const string CardInfoXmlPropertiesTable = "CardInfoXmlPropertiesTable";
    }
}
