using System;
using System.IO;
using Solrovia.Unison.Common.FileSystem;

namespace WELNETEC.Support.DatabaseConnection
{
    /// <summary>
    /// The server's database connection settings of this machine.
    /// </summary>
    public static class DatabaseConnection
    {
        /// <summary>
        /// Key of the SQL passwords stored in the connection strings.
        /// </summary>
        public const string Password = Solrovia.Unison.Common.DatabaseConnection.DatabaseConnectionInfo.CredentialKey;

        /// <summary>
        /// ServerConnection.xml in the machine-wide Solrovia/Unison folder holds the serialized
        /// settings.
        /// </summary>
        public static string SettingsFilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            UnisonFileSystem.CompanyFolderName, UnisonFileSystem.ProductFolderName, "ServerConnection.xml");

        /// <summary>
        /// A new instance on each call; without a settings file, the defaults.
        /// </summary>
        public static ServerDatabaseConnectionInfo GetServerConnection()
        {
            if (!File.Exists(SettingsFilePath))
                return new ServerDatabaseConnectionInfo();
            return ServerDatabaseConnectionInfo.Deserialize(File.ReadAllText(SettingsFilePath));
        }
    }

    public static class LegacyTools
    {
        /// <summary>
        /// Puts the credential's user and password into the connection string, for code that
        /// takes a plain connection string.
        /// </summary>
        public static string EmbedCredentialInConnectionString(string connectionString, System.Data.SqlClient.SqlCredential credential)
        {
            if (credential == null)
                return connectionString;
            var builder = new System.Data.SqlClient.SqlConnectionStringBuilder(connectionString)
            {
                UserID = credential.UserId,
                Password = new System.Net.NetworkCredential(string.Empty, credential.Password).Password
            };
            return builder.ToString();
        }
    }
}
