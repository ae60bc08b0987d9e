/*
 * Holds the settings for one SSMS server. These cover the URL and login, descriptive environment
 * strings, the integer keys of mapped user fields, the status sync window size, the company id
 * list kept as a single string, data-connect and multiple-card options, and shared folder paths
 * and credentials for import and export.
 */
using Solrovia.Unison.Abstractions;

namespace SSMS.Schema.Nodes
{
    public class SsmsServer
    {
        /// <summary>
        /// A compile-time constant of 0 that belongs to the type, not to any server's settings.
        /// </summary>
        public const int USER_ID_Field = 0;

        public string Url { get; set; }

        public string Username { get; set; }

        public string Passsword { get; set; }

        public string OsInfo { get; set; }

        public string DbInfo { get; set; }

        public string SqlInfo { get; set; }    

        public string DeviceLibInfo { get; set; }
        
        public int CompanyFieldPk { get; set; }
        
        public int MiddleNameFieldPk { get; set; }
        
        public int EmployeeReferenceFieldPk { get; set; }
        
        public int StatusSyncWindowSize { get; set; }
        
        public string CompanyIds { get; set; }
        
        public bool UseDataConnect { get; set; }
        
        public string ConnectionString { get; set; }

        public int CardNumberFieldID { get; set; }

        public int CustomerCodeFieldID { get; set; }

        public bool MultipleCardsEnabled { get; set; }

        public string SharedFolderPathExport { get; set; }

        public string SharedFolderPathImport { get; set; }

        public string SharedFolderUsername { get; set; }

        public string SharedFolderPassword { get; set; }
    }
}
