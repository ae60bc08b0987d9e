using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security;
using WELNETEC.Support.Properties;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common;
using Solrovia.Unison.Common.Helpers;
using Solrovia.Unison.Common.SmartMessaging.Utility;

namespace WELNETEC.Support.DatabaseConnection
{
    /// <summary>
    /// Represents the database connection info used by the Server to connect to the database.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/WELNETEC.Support.DatabaseConnection", Name = "DatabaseConnectionInfo")]
    public class ServerDatabaseConnectionInfo : Solrovia.Unison.Common.DatabaseConnection.DatabaseConnectionInfo
    {
        /// <summary>
        /// Placeholder shown in place of a stored password. When a builder still holds this exact
        /// text at update time, the stored password is kept rather than re-encrypted, so a real
        /// password equal to this text cannot be saved.
        /// </summary>
        private const string MaskedPassword = "********";

        /// <summary>
        /// Gets the SQL credential used to access the Primary database Connection.
        /// If UseIntegratedMainSecurity is set to true, this property will return null.
        /// </summary>
        public SqlCredential MainConnectionCredential
        {
            // Each read first writes any builder edits back into MainConnectionString and clears
            // the cache, so the credential always reflects the current strings.
            get { return GetMainSqlCredential(); }
        }

        /// <summary>
        /// Gets the SQL credential used to access the Log database Connection.
        /// If UseIntegratedMainSecurity is set to true, this property will return null.
        /// </summary>
        public SqlCredential LogConnectionCredential
        {
            get { return GetLogSqlCredential(); }
        }

        /// <summary>
        /// Built lazily from the connection strings and, when built on demand, holding the masked
        /// password rather than the stored one. Set to null whenever the strings are rewritten.
        /// </summary>
        private SqlConnectionStringBuilder _MainConnectionBuilder { get; set; }
        private SqlConnectionStringBuilder _LogConnectionBuilder { get; set; }

        /// <summary>
        /// Gets the SqlConnectionStringBuilder for the Primary Database connection.
        /// </summary>
        public SqlConnectionStringBuilder MainConnectionBuilder => GetMainBuilder();

        /// <summary>
        /// Validates the databseconnectioninfo.
        /// Throws an exception if the info is deemed invalid
        /// </summary>
        [SuppressMessage("ReSharper", "StringLiteralTypo", Justification = "UnisonClient is fixed")]
        public void Validate()
        {
            // The Data Source comparison runs before the empty checks, so two empty sources pass
            // this test and fail on the next one.
            if (MainConnectionBuilder.DataSource != LogConnectionBuilder.DataSource)
            {
                throw new Exception("Data Source mismatch. The SQL Server instance of the Primary and Log databases must be the same.");
            }

            if (string.IsNullOrEmpty(MainConnectionBuilder.DataSource))
            {
                throw new Exception("No SQL Server instance specified for the Primary database.");
            }

            if (string.IsNullOrEmpty(LogConnectionBuilder.DataSource))
            {
                throw new Exception("No SQL Server instance specified for the Log database.");
            }

            if (MainConnectionBuilder.IsDataSourceLocalHost())
            {
                throw new Exception("Invalid Primary database connection. " + Resources.Invalid_Localhost_Connection_String);
            }

            if (LogConnectionBuilder.IsDataSourceLocalHost())
            {
                throw new Exception("Invalid Log database connection. " + Resources.Invalid_Localhost_Connection_String);
            }

            // Two empty catalogs compare equal and are reported as the same database, not as
            // missing.
            if (MainConnectionBuilder.InitialCatalog == LogConnectionBuilder.InitialCatalog)
            {
                throw new Exception("Primary and Log database connections cannot point to the same database.");
            }

            if (string.IsNullOrEmpty(MainConnectionBuilder.InitialCatalog))
            {
                throw new Exception("No Primary database specified.");
            }

            if (string.IsNullOrEmpty(LogConnectionBuilder.InitialCatalog))
            {
                throw new Exception("No Log database specified");
            }

            // When either side uses this login, both sides must carry the same user and the same
            // password. Passwords are compared after pending builder edits are written back, using
            // the stored passwords rather than the values held in the builders.
            if (MainConnectionBuilder.IsUnisonClientLogin() || LogConnectionBuilder.IsUnisonClientLogin())
            {
                if (MainConnectionBuilder.UserID != LogConnectionBuilder.UserID)
                {
                    throw new Exception("UnisonClient user mismatch between Primary and Log databases. If UnisonClient login is used, both databases must use the same login.");
                }

                if (GetMainCSUserAndPassword().password.ConvertSecureStringToString() != GetLogCSUserAndPassword().password.ConvertSecureStringToString())
                {
                    throw new Exception("UnisonClient password mismatch between Primary and Log databased. If UnisonClient login is used, both databases must use the same password.");
                }
            }
        }

        /// <summary>
        /// Gets the SqlConnectionStringBuilder for the Log Database connection.
        /// </summary>
        public SqlConnectionStringBuilder LogConnectionBuilder => GetLogBuilder();

        /// <summary>
        /// Gets whether the connection uses a custom connection string for either Primary/Log, or both.
        /// </summary>
        public bool IsCustom => MainConnectionBuilder.IsCustomConnection() ||
                                LogConnectionBuilder.IsCustomConnection();

        private SqlCredential CachedMainConnectionCredential { get; set; }
        private SqlCredential CachedLogConnectionCredential { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerDatabaseConnectionInfo" /> class.
        /// </summary>
        public ServerDatabaseConnectionInfo()
            : this(Defaults.DefaultUnisonServerUnisonMain, Defaults.DefaultUnisonServerUnisonLog) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerDatabaseConnectionInfo"/> class.
        /// </summary>
        /// <param name="mainConnectionString"></param>
        /// <param name="logConnectionString"></param>
        public ServerDatabaseConnectionInfo(string mainConnectionString, string logConnectionString)
        {
            // Assigned before EnsureBuilders because the builders are parsed from these strings.
            MainConnectionString = mainConnectionString ?? throw new ArgumentNullException(nameof(mainConnectionString));
            LogConnectionString = logConnectionString ?? throw new ArgumentNullException(nameof(logConnectionString));

            // Builders are left unmasked here, so the passwords in the incoming strings count as
            // new input and are encrypted by the UpdateConnectionStrings call that follows.
            EnsureBuilders(maskPasswords: false);
            UpdateConnectionStrings();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerDatabaseConnectionInfo"/> class.
        /// </summary>
        /// <param name="connectionInfo"></param>
        public ServerDatabaseConnectionInfo(ServerDatabaseConnectionInfo connectionInfo)
        {
            // Only the strings are copied. Builders and cached credentials are rebuilt lazily from
            // them on first access.
            MainConnectionString = connectionInfo.MainConnectionString;
            LogConnectionString = connectionInfo.LogConnectionString;
        }

        /// <summary>
        /// Sets the MainConnectionString to the specified custom connection string.
        /// </summary>
        /// <param name="connectionString"></param>
        public void SetCustomMainConnectionString(string connectionString)
        {
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                throw new ArgumentNullException(nameof(connectionString));
            }
            // Replaces the cached builder directly. The string changes only at the next
            // UpdateConnectionStrings, which encrypts a given password unless it equals the mask.
            _MainConnectionBuilder = new SqlConnectionStringBuilder(connectionString);
        }

        /// <summary>
        /// Sets the LogConnectionString to the specified custom connection string.
        /// </summary>
        /// <param name="connectionString"></param>
        public void SetCustomLogConnectionString(string connectionString)
        {
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                throw new ArgumentNullException(nameof(connectionString));
            }
            _LogConnectionBuilder = new SqlConnectionStringBuilder(connectionString);
        }

        #region Private Methods

        private SqlConnectionStringBuilder GetMainBuilder()
        {
            EnsureBuilders();
            return _MainConnectionBuilder;
        }

        private SqlConnectionStringBuilder GetLogBuilder()
        {
            EnsureBuilders();
            return _LogConnectionBuilder;
        }

        /// <summary>
        /// Defaults to masking, so builders created on demand never expose the stored password. A
        /// builder that already exists is left as it is.
        /// </summary>
        private void EnsureBuilders(bool maskPasswords = true)
        {
            if (_MainConnectionBuilder == null)
            {
                _MainConnectionBuilder = new SqlConnectionStringBuilder(MainConnectionString);
                if (maskPasswords)
                {
                    MaskPassword(_MainConnectionBuilder);
                }
            }
            if (_LogConnectionBuilder == null)
            {
                _LogConnectionBuilder = new SqlConnectionStringBuilder(LogConnectionString);
                if (maskPasswords)
                {
                    MaskPassword(_LogConnectionBuilder);
                }
            }
        }

        private static void MaskPassword(SqlConnectionStringBuilder builder)
        {
            // An empty or whitespace password is dropped from the builder, so the connection
            // string carries no empty Password key.
            if (!string.IsNullOrWhiteSpace(builder.Password))
            {
                builder.Password = MaskedPassword;
            }
            else
            {
                builder.Remove(nameof(builder.Password));
            }
        }

        protected void UpdateConnectionStrings()
        {
            // With no builder built there are no edits to write back, so the strings and caches
            // stay as they are.
            if (_MainConnectionBuilder == null && _LogConnectionBuilder == null)
            {
                return;
            }

            // The properties rebuild a missing builder with the password masked, so the side that
            // was not built keeps its stored password through the mask path.
            MainConnectionString = GetUpdatedConnectionString(MainConnectionBuilder, MainConnectionString);
            LogConnectionString = GetUpdatedConnectionString(LogConnectionBuilder, LogConnectionString);

            // Builders are dropped after writing back, so a later read re-parses from the updated
            // strings and masks again.
            ClearCachedData();
        }

        protected override void ClearCachedData()
        {
            base.ClearCachedData();

            _MainConnectionBuilder = null;
            _LogConnectionBuilder = null;
            CachedMainConnectionCredential = null;
            CachedLogConnectionCredential = null;
        }

        private static string GetUpdatedConnectionString(SqlConnectionStringBuilder builder, string oldConnectionString)
        {
            var oldBuilder = new SqlConnectionStringBuilder(oldConnectionString);

            // SQL login: a mask means the password is unchanged, so the stored, already encrypted
            // value is copied back. Any other value is plain text and is encrypted once here.
            if (!string.IsNullOrWhiteSpace(builder.UserID) && !builder.IntegratedSecurity)
            {
                // if the unmasked passwords matches, reuse the old connectionstring so it will not be encoded again.
                if (builder.Password == MaskedPassword)
                {
                    builder.Password = oldBuilder.Password;
                }
                else
                {
                    builder.Password = EncryptCSPassword(builder.Password);
                }
            }
            else if (string.IsNullOrWhiteSpace(builder.Password) || builder.IntegratedSecurity)
            {
                ClearBuilderUserIdAndPassword(builder);
            }
            return builder.ToString();
        }


        /// <summary>
        /// Writes pending builder edits back before the base reads the strings.
        /// </summary>
        protected override string GetMainCSWithoutUserAndPassword()
        {
            UpdateConnectionStrings();
            return base.GetMainCSWithoutUserAndPassword();
        }

        protected override string GetLogCSWithoutUserAndPassword()
        {
            UpdateConnectionStrings();
            return base.GetLogCSWithoutUserAndPassword();
        }

        protected override (string username, SecureString password) GetMainCSUserAndPassword()
        {
            UpdateConnectionStrings();
            return base.GetMainCSUserAndPassword();
        }

        protected override (string username, SecureString password) GetLogCSUserAndPassword()
        {
            UpdateConnectionStrings();
            return base.GetLogCSUserAndPassword();
        }

        private SqlCredential GetMainSqlCredential()
        {
            UpdateConnectionStrings();

            if (CachedMainConnectionCredential == null)
            {
                var userAndPassword = GetMainCSUserAndPassword();

                // A null username gives a null credential, for example with integrated security. A
                // null cache is rebuilt on the next read, so the lookup repeats each time.
                CachedMainConnectionCredential = userAndPassword.username != null ? new SqlCredential(userAndPassword.username, userAndPassword.password) : null;
            }

            return CachedMainConnectionCredential;
        }

        private SqlCredential GetLogSqlCredential()
        {
            UpdateConnectionStrings();

            if (CachedLogConnectionCredential == null)
            {
                var userAndPassword = GetLogCSUserAndPassword();

                CachedLogConnectionCredential = userAndPassword.username != null ? new SqlCredential(userAndPassword.username, userAndPassword.password) : null;
            }

            return CachedLogConnectionCredential;
        }

        private static string EncryptCSPassword(string password)
        {
            // Encrypts with the key from DatabaseConnection.Password. The same key must be used
            // wherever the stored password is read back.
            return Solrovia.Unison.Common.SmartMessaging.Utility.Tools.Encrypt(password.ConvertToSecureString(), DatabaseConnection.Password.ConvertToSecureString());
        }
        #endregion

        #region Public Static Methods
        /// <summary>
        /// Converts the encrypted data to a ServerDatabaseConnectionInfo and returns it.
        /// </summary>
        /// <param name="encryptedData"></param>
        /// <returns></returns>
        public static ServerDatabaseConnectionInfo Deserialize(string encryptedData)
        {
            return DeserializeCore<ServerDatabaseConnectionInfo>(encryptedData);
        }

        /// <summary>
        /// Serializes the client database connection info.
        /// </summary>
        /// <param name="password">The password.</param>
        /// <returns></returns>
        public override string Serialize(string password = null)
        {
            // Edits held in the builders are written into the strings first, so the serialized
            // data contains encrypted passwords and never the mask.
            UpdateConnectionStrings();
            return base.Serialize(password);
        }
        #endregion

    }
}
