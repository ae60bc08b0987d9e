using System;
using System.Data.SqlClient;
using WELNETEC.Support.DatabaseConnection;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// Holds a connection string and an optional separate SQL credential; the string must not be
    /// null.
    /// </summary>
    public class ContextConnectionStringInfo
    {
        public string ConnectionString { get; }
        public SqlCredential Credential { get; }

        internal ContextConnectionStringInfo(string connectionString, SqlCredential credential)
        {
            ConnectionString = connectionString ?? throw new ArgumentNullException(nameof(connectionString));
            Credential = credential;
        }

        /// <summary>
        /// Creates a new context connected to this database
        /// </summary>
        public WELNETEC4Main CreateContext(string applicationName = null, bool isMaintenance = false)
        {
            // Each call opens a new context, which the caller owns and must dispose.
            return WELNETEC4Main.NewContext(ConnectionString, applicationName, isMaintenance, Credential);
        }

        /// <summary>
        /// Converts this to an ordinary SQL connection string by inlining the credential.
        /// </summary>
        public string ToConnectionString()
        {
            return LegacyTools.EmbedCredentialInConnectionString(ConnectionString, Credential);
        }
    }
}
