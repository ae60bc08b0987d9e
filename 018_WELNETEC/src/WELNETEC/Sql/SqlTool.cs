namespace WELNETEC.Sql
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Sql;
    using System.IO;
    using System.Data.SqlClient;
    using System.Security;
    using WELNETEC.Support;

    /// <summary>
    /// Implements all the different SQL convenience functions and queries
    /// </summary>
	public class SqlTool
	{        
		/// <summary>
		/// Database name used only by the backup and restore permission probes. The probe database
		/// and its backup file on disk are both named after it.
		/// </summary>
		private const string Backup_Restore_Permission_Name = "unison_backup_restore_test";
        

        /// <summary>
        /// Gets the master database.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        public static SqlDatabase GetMasterDatabase(string connectionString, SqlCredential credential = null)
		{
			// The returned SqlDatabase keeps the caller's server and login but always targets
			// master. Server-level statements and sys.databases lookups therefore work even when
			// the named database does not exist yet.
			return new SqlDatabase(GetMasterConnection(connectionString), credential);
		}

        /// <summary>
        /// Gets the master connection.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <returns></returns>
		public static string GetMasterConnection(string connectionString)
		{
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connectionString);
			// Only the catalog is replaced. Data source, security settings and timeouts carry over
			// unchanged from the caller's string.
			builder.InitialCatalog = "master";
			return builder.ToString();
		}

        /// <summary>
        /// Gets the name of the database.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <returns></returns>
		public static string GetDatabaseName(string connectionString)
		{
			return GetDatabaseName(new SqlConnectionStringBuilder(connectionString));
		}

        /// <summary>
        /// Gets the name of the main database.
        /// </summary>
        /// <param name="connectionInfo">The connection information.</param>
        /// <returns></returns>
        public static string GetMainDatabaseName(WELNETEC.Support.DatabaseConnection.ServerDatabaseConnectionInfo connectionInfo)
        {
            return GetDatabaseName(connectionInfo.MainConnectionBuilder);
        }

        /// <summary>
        /// Gets the name of the log database.
        /// </summary>
        /// <param name="connectionInfo">The connection information.</param>
        /// <returns></returns>
        public static string GetLogDatabaseName(WELNETEC.Support.DatabaseConnection.ServerDatabaseConnectionInfo connectionInfo)
        {
            return GetDatabaseName(connectionInfo.LogConnectionBuilder);
        }

        /// <summary>
        /// Gets the name of the database.
        /// </summary>
        /// <param name="builder">The builder.</param>
        /// <returns></returns>
		public static string GetDatabaseName(SqlConnectionStringBuilder builder)
		{
			return builder.InitialCatalog;
        }

        /// <summary>
        /// Gets the name of the server.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="withInstance">if set to <c>true</c> [with instance].</param>
        /// <returns></returns>
		public static string GetServerName(string connectionString, bool withInstance = true)
		{
			return GetServerName(new SqlConnectionStringBuilder(connectionString), withInstance);
		}

        /// <summary>
        /// Gets the name of the main server.
        /// </summary>
        /// <param name="connectionInfo">The connection information.</param>
        /// <param name="withInstance">if set to <c>true</c> [with instance].</param>
        /// <returns></returns>
        public static string GetMainServerName(WELNETEC.Support.DatabaseConnection.ServerDatabaseConnectionInfo connectionInfo, bool withInstance = true)
        {
            return GetServerName(connectionInfo.MainConnectionBuilder, withInstance);
        }

        /// <summary>
        /// Gets the name of the log server.
        /// </summary>
        /// <param name="connectionInfo">The connection information.</param>
        /// <param name="withInstance">if set to <c>true</c> [with instance].</param>
        /// <returns></returns>
        public static string GetLogServerName(WELNETEC.Support.DatabaseConnection.ServerDatabaseConnectionInfo connectionInfo, bool withInstance = true)
        {
            return GetServerName(connectionInfo.LogConnectionBuilder, withInstance);
        }

        /// <summary>
        /// Gets the name of the server.
        /// </summary>
        /// <param name="builder">The builder.</param>
        /// <param name="withInstance">if set to <c>true</c> [with instance].</param>
        /// <returns></returns>
		public static string GetServerName(SqlConnectionStringBuilder builder, bool withInstance = true)
		{
			string instance = builder.DataSource;
			// Example: ".\SQLEXPRESS" becomes "localhost\SQLEXPRESS". Replace swaps every dot, so
			// a data source with more dots after the first one changes in those places too.
			if (instance.StartsWith("."))
			{
				instance = instance.Replace(".", "localhost");
			}

			// Path.GetDirectoryName cuts at the last backslash. For example,
			// "localhost\SQLEXPRESS" gives "localhost". Names without a backslash are returned
			// whole.
			if (!withInstance && instance.Contains("\\"))
			{
				instance = Path.GetDirectoryName(instance);
			}

			return instance;
        }               
        
        /// <summary>
        /// Gets the database folder.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        public static string GetDatabaseFolder(string connectionString, SqlCredential credential = null)
		{
			using (SqlDatabase db = new SqlDatabase(connectionString, credential))
			{				
				// The folder comes from the first data file (type 0 = rows) of the named database.
				// The database must therefore already exist. If the query finds no row, the empty
				// default reaches Path.GetDirectoryName.
				return Path.GetDirectoryName(db.SelectScalar<string>("SELECT TOP 1 physical_name from [" + EscapeIdentifier(GetDatabaseName(connectionString)) + "].sys.database_files WHERE type = 0", string.Empty));
			}
		}

        /// <summary>
        /// Gets the name of the backup.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="backupFilename">The backup filename.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        public static string GetBackupName(string connectionString, string backupFilename, SqlCredential credential)
		{
			using (SqlDatabase db = GetMasterDatabase(connectionString, credential))
			{
				// RESTORE HEADERONLY returns one row per backup set in the file. Only the
				// "BackupName" column of the first row is read.
				return db.SelectScalar<string>("RESTORE HEADERONLY FROM DISK=@p0", string.Empty, "BackupName", backupFilename);
			}
		}

        /// <summary>
        /// Gets the backup description.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="backupFilename">The backup filename.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        public static string GetBackupDescription(string connectionString, string backupFilename, SqlCredential credential)
		{
			using (SqlDatabase db = GetMasterDatabase(connectionString, credential))
			{
				// Same header read as GetBackupName, but it picks the "BackupDescription" column
				// of the first backup set.
				return db.SelectScalar<string>("RESTORE HEADERONLY FROM DISK=@p0", string.Empty, "BackupDescription", backupFilename);
			}
		}
      
        /// <summary>
        /// Gets the SQL server version.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
		public static float GetSqlServerVersion(string connectionString, SqlCredential credential = null)
		{
			using (SqlDatabase db = GetMasterDatabase(connectionString, credential))
			{				
				// Builds "major.minor" from the product version and casts it to FLOAT. Example:
				// "13.0.5026.0" gives 13.0. PARSENAME counts parts from the right, so parts 4 and
				// 3 are the first two of a four-part version.
				return db.SelectScalar<float>("SELECT CAST(PARSENAME(CAST(SERVERPROPERTY('productversion') AS SYSNAME), 4) + '.' + PARSENAME(CAST(SERVERPROPERTY('productversion') AS SYSNAME), 3) AS FLOAT);");
			}
        }

        /// <summary>
        /// Mains the database exists.
        /// </summary>
        /// <param name="connectionInfo">The connection information.</param>
        /// <returns></returns>
        public static bool MainDatabaseExists(WELNETEC.Support.DatabaseConnection.ServerDatabaseConnectionInfo connectionInfo)
		{
            return DatabaseExists(connectionInfo.MainConnectionStringWithoutUserAndPassword, connectionInfo.MainConnectionCredential);
        }

        /// <summary>
        /// Logs the database exists.
        /// </summary>
        /// <param name="connectionInfo">The connection information.</param>
        /// <returns></returns>
        public static bool LogDatabaseExists(WELNETEC.Support.DatabaseConnection.ServerDatabaseConnectionInfo connectionInfo)
        {
            return DatabaseExists(connectionInfo.LogConnectionStringWithoutUserAndPassword, connectionInfo.LogConnectionCredential);
        }

        /// <summary>
        /// Databases the exists.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        public static bool DatabaseExists(string connectionString, SqlCredential credential = null)
		{
			using (SqlDatabase db = GetMasterDatabase(connectionString, credential))
			{
				string sql = "SELECT TOP 1 name FROM sys.databases WHERE name = @p0";
				// A null catalog is sent as an empty string, which matches no row, so the result
				// is false. The lookup runs against master, so it works whether or not the
				// database exists.
				return !string.IsNullOrEmpty(db.SelectScalar<string>(sql, string.Empty, null, GetDatabaseName(connectionString) ?? string.Empty));
			}			
		}
				
		/// <summary>
		/// Creates a database.
		/// </summary>
		/// <param name="connectionString">The connection string.</param>
		/// <param name="path">The path.</param>
		public static void CreateDatabase(string connectionString, string path, SqlCredential credential = null)
		{
			string databaseName = GetDatabaseName(connectionString);
			// Both data files take their names from the database name. Example: path "D:\Data" and
			// database "Main" give D:\Data\Main.mdf and D:\Data\Main.ldf.
			string dataFilename = Path.Combine(path, databaseName);
			string dataFileMDF = dataFilename + ".mdf";
			string dataFileLDF = dataFilename + ".ldf";
			bool bAlreadyExists = false;
			try
			{
				// A failed existence check (SqlException) is treated as "file absent". Only a
				// confirmed existing file stops the create.
				if (FileExists(connectionString, dataFileMDF, credential))
				{
					bAlreadyExists = true;
				}
            }
			catch (SqlException)
			{ } // DOn't care just expect that it doesn' exists

			// The create refuses to run over an existing .mdf, so a database left detached in this
			// folder is not overwritten.
			if (bAlreadyExists)
			{
				throw new Exception("The data file [" + dataFileMDF + "] already exists.");
			}

			bAlreadyExists = false;
			try
			{
				// This catch takes every exception, not only SqlException. Any failure of the .ldf
				// check is treated as "file absent".
				if (FileExists(connectionString, dataFileLDF, credential))
				{
					bAlreadyExists = true;
				}
			}
			catch
			{ } // Don't care just expect that it doesn' exists

			if (bAlreadyExists)
			{
				throw new Exception("The log file [" + dataFileLDF + "] already exists.");
			}

			try
			{
				// The folder is created through SQL Server itself, so the path must be valid on
				// the server machine, not on the client. Failures are ignored here; CREATE
				// DATABASE below then reports a bad path itself.
				if (!FolderExists(connectionString, path, credential))
				{
					CreateFolder(connectionString, path, credential);
				}
			}
			catch
			{ }									

			using (SqlDatabase db = GetMasterDatabase(connectionString, credential))
			{
				// The file paths are embedded as escaped literals, and the name as an escaped
				// bracket identifier, because CREATE DATABASE does not accept parameters for them.
				string sql = string.Format("CREATE DATABASE [{0}] ON (NAME = [{0}_Data], FILENAME = '{1}', FILEGROWTH = 20%) LOG ON (NAME = [{0}_Log], FILENAME = '{2}', FILEGROWTH = 20%)", EscapeIdentifier(databaseName), EscapeLiteral(dataFileMDF), EscapeLiteral(dataFileLDF));
				db.Exec(sql);

				// This runs as a second batch after the create, on the same master connection.
				// Simple recovery keeps the log from growing without log backups. AUTO_CLOSE OFF
				// keeps the database open between connections.
				sql = "ALTER DATABASE [" + EscapeIdentifier(GetDatabaseName(connectionString)) + "] SET RECOVERY SIMPLE, AUTO_CLOSE OFF";
				db.Exec(sql);
            }
		}

        /// <summary>
        /// Drops the database.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="bForce">if set to <c>true</c> [force].</param>
        /// <param name="credential">The credential.</param>
        public static void DropDatabase(string connectionString, bool bForce = true, SqlCredential credential = null)
		{
			using (SqlDatabase db = GetMasterDatabase(connectionString, credential))
			{
				string sql = string.Empty;
				// SINGLE_USER WITH ROLLBACK IMMEDIATE rolls back and disconnects all other
				// sessions. Without it, DROP DATABASE fails while any other connection uses the
				// database.
				if (bForce)
				{
				    sql += "ALTER DATABASE [" + EscapeIdentifier(GetDatabaseName(connectionString)) + "] SET SINGLE_USER WITH ROLLBACK IMMEDIATE; ";
				}

				// Both statements go in one batch, so the drop runs immediately after this
				// connection takes the single-user slot.
				sql += "DROP DATABASE [" + EscapeIdentifier(GetDatabaseName(connectionString)) + "];";
				db.Exec(sql);				
			}			
		}

        /// <summary>
        /// Detaches the database.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="bForce">if set to <c>true</c> [force].</param>
        /// <param name="credential">The credential.</param>
        public static void DetachDatabase(string connectionString, bool bForce = true, SqlCredential credential = null)
		{
			using (SqlDatabase db = GetMasterDatabase(connectionString, credential))
			{
				if (bForce)
				{
					// The database stays in SINGLE_USER mode. If the detach below fails, it is not
					// switched back here.
					string sql = "ALTER DATABASE [" + EscapeIdentifier(GetDatabaseName(connectionString)) + "] SET SINGLE_USER WITH ROLLBACK IMMEDIATE";
					db.Exec(sql);					
				}

				string detachScript = "EXEC sp_detach_db @dbname = @p0";
				// The detach takes the name as a parameter, unlike the bracketed statements, so
				// this call needs no identifier escaping.
				db.Exec(detachScript, GetDatabaseName(connectionString) ?? string.Empty);				
			}
        }

        /// <summary>
        /// Gets the name of the backup file.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="strDescription">The string description.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        public static string GetBackupFileName(string connectionString, string strDescription, SqlCredential credential = null)
		{
			// Local time to the second, with dots instead of colons so the string is valid in a
			// file name. Example: "20240101_13.05.09".
			string dt = DateTime.Now.ToString("yyyyMMdd_HH.mm.ss");
			// Example: database "Main" and description "Upgrade" give "Main (Upgrade)
			// 20240101_13.05.09".
			string fileName = GetDatabaseName(connectionString) + " (" + strDescription + ") " + dt;
			// The backup goes next to the database's first data file. That folder is a path on the
			// SQL Server machine.
			string backupFile = Path.Combine(GetDatabaseFolder(connectionString, credential), fileName);
			
			string add = string.Empty;
			int iIndex = 1;
			// The existence check runs on the server. The suffix numbering starts at " (2)", then
			// " (3)", until a free name is found, so the result never names an existing file at
			// the time of the check.
			while (FileExists(connectionString, backupFile + add + ".bak", credential))
			{
				add = string.Format(" ({0})", ++iIndex);
			}

			return backupFile + add + ".bak";
        }

        /// <summary>
        /// Determines whether [SQL version supports backup compression] [the specified connection string].
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        public static bool SupportsBackupCompression(string connectionString, SqlCredential credential = null)
		{
			using (SqlDatabase source = new SqlDatabase(connectionString, credential))
			{
				string sql = "SELECT CAST(value AS SYSNAME) AS val FROM sys.configurations WHERE name = 'backup compression default'";
				// This is true whenever the configuration row exists, regardless of its value.
				// Servers without the option return no row and give false.
				return !string.IsNullOrEmpty(source.SelectScalar<string>(sql));
			}
        }

        /// <summary>
        /// Sets the read committed snapshot.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="credential">The credential.</param>
        public static void SetReadCommittedSnapshot(string connectionString, SqlCredential credential = null)
		{
			using (SqlDatabase db = GetMasterDatabase(connectionString, credential))
			{
				string sql;

				// Snapshot isolation is enabled first, then read-committed snapshot is enabled as
				// a separate statement. The second ALTER waits for other sessions in the database
				// to finish, so it can block until they do.
				sql = "ALTER DATABASE [" + EscapeIdentifier(GetDatabaseName(connectionString)) + "] SET ALLOW_SNAPSHOT_ISOLATION ON";
				db.Exec(sql);

				sql = "ALTER DATABASE [" + EscapeIdentifier(GetDatabaseName(connectionString)) + "] SET READ_COMMITTED_SNAPSHOT ON";
				db.Exec(sql);
            }
		}

        /// <summary>
        /// Sets the property.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="strName">Name of the string.</param>
        /// <param name="strValue">The string value.</param>
        /// <param name="credential">The credential.</param>
        public static void SetProperty(string connectionString, string strName, string strValue, SqlCredential credential = null)
		{
			// The name and value are embedded as escaped literals. The IF decides between update
			// and add so repeated calls do not fail on an existing property. The property is set
			// at database level on the connection's catalog.
			string sql = string.Format(
				@"IF(EXISTS(SELECT NULL FROM fn_listextendedproperty('{0}', NULL, NULL, NULL, NULL, NULL, NULL)))
									EXEC sp_updateextendedproperty '{0}', '{1}';
								ELSE
									EXEC sp_addextendedproperty '{0}', '{1}';", EscapeLiteral(strName), EscapeLiteral(strValue));

			using (SqlDatabase db = new SqlDatabase(connectionString, credential))
			{				
				db.Exec(sql);
			}
        }

        /// <summary>
        /// Gets the property.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="strName">Name of the string.</param>
        /// <param name="strDefault">The string default.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        public static string GetProperty(string connectionString, string strName, string strDefault, SqlCredential credential = null)
		{
			// This check lets a missing database return the default instead of failing to open a
			// connection to it.
			if (!DatabaseExists(connectionString, credential))
			{
				return strDefault;
			}

            using (SqlDatabase db = new SqlDatabase(connectionString, credential))
			{
				string sql = "SELECT CAST([value] AS SYSNAME) FROM fn_listextendedproperty(@p0, NULL, NULL, NULL, NULL, NULL, NULL)";
				// The default is also returned when the property does not exist, because no row
				// comes back.
				return db.SelectScalar<string>(sql, strDefault, null, strName ?? string.Empty);
			}
        }

        /// <summary>
        /// Gets the minimum active row version.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        public static long GetMinActiveRowVersion(string connectionString, SqlCredential credential = null)
		{
			using (SqlDatabase db = new SqlDatabase(connectionString, credential))
			{
				// Subtracting 1 gives the highest row version known to be committed. Example: a
				// minimum active value of 1001 returns 1000.
				string sql = "SELECT CAST(MIN_ACTIVE_ROWVERSION() AS BIGINT) - CAST(1 AS BIGINT)";
				return db.SelectScalar<Int64>(sql);
			}
        }

        /// <summary>
        /// Gets the current change tracking version.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        public static long GetCurrentChangeTrackingVersion(string connectionString, SqlCredential credential = null)
		{
			using (SqlDatabase db = new SqlDatabase(connectionString, credential))
			{
				string sql = "SELECT CHANGE_TRACKING_CURRENT_VERSION()";
				// The result can be NULL when change tracking is off; how that converts to Int64
				// depends on SelectScalar.
				return db.SelectScalar<Int64>(sql);
			}
        }

        /// <summary>
        /// Kills all connections.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="credential">The credential.</param>
        public static void KillAllConnections(string connectionString, SqlCredential credential = null)
		{
			using (SqlDatabase db = new SqlDatabase(connectionString, credential))
			{
				// The SINGLE_USER/MULTI_USER switch first drops all other sessions. The loop then
				// kills any user sessions that remain, lowest session id first. Error 6106 is
				// ignored; any other kill error is raised with the session id.
				db.Exec(
					string.Format(@"ALTER DATABASE [{0}] SET SINGLE_USER WITH ROLLBACK IMMEDIATE; ALTER DATABASE [{0}] SET MULTI_USER;
							DECLARE @pid INT, @e INT;
							SELECT @pid = MIN(session_id) FROM sys.dm_exec_sessions s join sys.sysprocesses p ON p.spid = s.session_id WHERE p.[dbid] = DB_ID() AND session_id <> @@SPID AND is_user_process = 1
							WHILE(@pid IS NOT NULL AND @@ERROR = 0)
							BEGIN
								BEGIN TRY
									EXEC('KILL ' + @pid);
								END TRY
								BEGIN CATCH
									SELECT @e = ERROR_NUMBER();
									IF(@e <> 6106)
										RAISERROR(N'Error %d when killing connection %d.', 16, 1, @e, @pid);
								END CATCH

								SELECT @pid = MIN(session_id) FROM sys.dm_exec_sessions s join sys.sysprocesses p ON p.spid = s.session_id WHERE p.[dbid] = DB_ID() AND session_id <> @@SPID AND is_user_process = 1
							END", EscapeIdentifier(GetDatabaseName(connectionString))));
			}
        }

        /// <summary>
        /// Gets all connections.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        public static List<string> GetAllConnections(string connectionString, SqlCredential credential = null)
		{
			// System databases are left out. Each remaining database yields a copy of the caller's
			// connection string with only the catalog changed.
			string sql = "SELECT name FROM sys.databases WHERE name NOT IN('master', 'tempdb', 'model', 'msdb')";

			List<string> connections = new List<string>();
			using (SqlDatabase db = GetMasterDatabase(connectionString, credential))
			{
				using (SqlDataReader reader = db.Select(sql))
				{
					while (reader.Read())
					{
						SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connectionString);
						builder.InitialCatalog = (string)reader["name"];
						connections.Add(builder.ToString());
					}
				}
			}

			return connections;
		}

        /// <summary>
        /// Determines whether [is read only] [the specified connection string].
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        public static bool IsReadOnly(string connectionString, SqlCredential credential = null)
		{
			using (SqlDatabase db = new SqlDatabase(connectionString, credential))
			{
				string sql = "SELECT is_read_only FROM sys.databases WHERE name = @p0";
				// A database that is not found reads as not read-only.
				return db.SelectScalar<bool>(sql, false, null, GetDatabaseName(connectionString) ?? string.Empty);
			}
        }
        
        /// <summary>
        /// Determines whether [is mixed mode] [the specified connection string].
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        public static bool? IsMixedMode(string connectionString, SqlCredential credential = null)
		{
			int iLoginMode, iIsIntegratedSecurity;
						
			// The registry LoginMode read goes through the instance's own registry hive, so it
			// reflects the configured mode and not necessarily the running one.
			string sql = @"DECLARE @iMode INT; EXEC xp_instance_regread N'HKEY_LOCAL_MACHINE', N'Software\Microsoft\MSSQLServer\MSSQLServer', N'LoginMode', @iMode out; SELECT @iMode;";
			using (SqlDatabase db = new SqlDatabase(connectionString, credential))
			{
				iLoginMode = db.SelectScalar<Int32>(sql);
				iIsIntegratedSecurity = db.SelectScalar<Int32>("SELECT SERVERPROPERTY('IsIntegratedSecurityOnly')", 1);
				// LoginMode 1 means Windows-only and 2 means mixed. Null is returned when the
				// registry value and the running server property disagree, for example after a
				// registry change that has not yet had a restart.
				if ((iLoginMode == 1 && iIsIntegratedSecurity != 1) || // We need integrated security only we got mixed mode
					(iLoginMode == 2 && iIsIntegratedSecurity != 0)) // We need mixed mode we got integrated security only
				{
					return null;
				}

				// True only when the running server is in mixed mode and the registry agrees.
				return iIsIntegratedSecurity == 0;
            }
        }

        /// <summary>
        /// Sets the mixed mode.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="credential">The credential.</param>
        public static void SetMixedMode(string connectionString, SqlCredential credential = null)
		{
			// 2 (REG_DWORD) = Server authentication using Windows Authentication andSQL Server Authentication
			string sql = string.Format("EXEC xp_instance_regwrite N'HKEY_LOCAL_MACHINE', N'Software\\Microsoft\\MSSQLServer\\MSSQLServer', N'LoginMode', REG_DWORD, {0}", 2);			
			// This only writes the registry value. The running server keeps its current mode until
			// the service restarts; see RestartServer.
			using (SqlDatabase db = new SqlDatabase(connectionString, credential))
			{
				db.Exec(sql);
			}
        }


        /// <summary>
        /// Restarts the server.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="credential">The credential.</param>
        public static void RestartServer(string connectionString, SqlCredential credential = null)
		{
			// The service name is read before the stop, because afterwards the server can no
			// longer be queried.
			string strServiceName = GetInstanceServiceName(connectionString, credential);
			// Only the machine part, without the instance, is passed as the machine name for the
			// service control.
			string strInstance = GetServerName(connectionString, false);

            WELNETEC.Support.ServiceTool.StopService(strServiceName, strInstance);
            WELNETEC.Support.ServiceTool.StartService(strServiceName, strInstance);
		}

        /// <summary>
        /// Gets the name of the instance service.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        public static string GetInstanceServiceName(string connectionString, SqlCredential credential = null)
		{
			using (SqlDatabase source = new SqlDatabase(connectionString, credential))
			{
				string strInstance = source.SelectScalar<string>("SELECT SERVERPROPERTY('InstanceName')");
				if (string.IsNullOrEmpty(strInstance))
				{
					// A default instance reports no instance name, and its service is
					// "MSSQLSERVER". A named instance runs as "MSSQL$<name>".
					return "MSSQLSERVER";
				}

				return "MSSQL$" + strInstance;
			}
		}

        /// <summary>
        /// Gets the SQL servers.
        /// </summary>
        /// <returns></returns>
        public static List<string> GetSQLServers()
		{
			var servers = new List<string>();

			// The network enumeration can take several seconds and only lists servers that answer
			// the browse request. The list is sorted by server name.
			DataView dataView = new DataView(SqlDataSourceEnumerator.Instance.GetDataSources());			
			dataView.Sort = "ServerName";
			foreach (DataRowView row in dataView)
			{
				// A default instance has no instance name, so only the server name is listed.
				if (Convert.IsDBNull(row["InstanceName"]))
				{
					servers.Add((string)row["ServerName"]);
				}
				else
				{
                    servers.Add(((string)row["ServerName"]) + "\\" + ((string)row["InstanceName"]));
				}
			}

			return servers;
        }

        /// <summary>
        /// Gets the SQL server databases.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="bIncludeSystemTables">if set to <c>true</c> [b include system tables].</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        public static List<string> GetSQLServerDatabases(SecureString connectionString, bool bIncludeSystemTables, SqlCredential credential = null)
		{
			var databases = new List<string>();

            // The secure string is converted to a plain string here, and the catalog is cleared so
            // the login's default database is used.
            SqlConnectionStringBuilder strBuilder = new SqlConnectionStringBuilder(connectionString.ConvertSecureStringToString());
			strBuilder.InitialCatalog = "";
			using (SqlConnection objConn = new SqlConnection(strBuilder.ConnectionString, credential))
			{				
				SqlCommand objCmd = new SqlCommand("sp_Databases", objConn);
				objCmd.CommandType = CommandType.StoredProcedure;
				objConn.Open();

				using (SqlDataReader sdr = objCmd.ExecuteReader())
				{
					if (sdr.HasRows)
					{
						while (sdr.Read())
						{
							string strDatabase = (string)sdr["Database_Name"];
							// System databases are compared without regard to case and are skipped
							// unless bIncludeSystemTables is set.
							if (bIncludeSystemTables || (!( strDatabase.Equals("master", StringComparison.OrdinalIgnoreCase) || 
															strDatabase.Equals("model", StringComparison.OrdinalIgnoreCase) ||
															strDatabase.Equals("msdb", StringComparison.OrdinalIgnoreCase) ||
															strDatabase.Equals("tempdb", StringComparison.OrdinalIgnoreCase))))
							{
								databases.Add(strDatabase);
							}
						}
					}
				}
			}

			return databases;
        }

        /// <summary>
        /// Gets the server folders.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="strParent">The string parent.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        public static List<string> GetServerFolders(string connectionString, string strParent, SqlCredential credential = null)
		{
			List<string> subFolders = new List<string>();
			// An empty parent lists the server's fixed drives as "C:" and so on. Otherwise the
			// subfolders of that path on the server are listed. Both lists reflect the SQL Server
			// machine's file system, not the client's.
			SqlDatabase db = GetMasterDatabase(connectionString, credential);
			if (string.IsNullOrEmpty(strParent))
			{
				using (System.Data.DataTable drives = db.FillDataTable("EXEC xp_fixeddrives"))
				{					
					foreach (DataRow drive in drives.Rows)
					{
						subFolders.Add(string.Format("{0}:", drive["drive"]));
					}
				}
			}
			else
			{
				// xp_subdirs takes the path as an escaped literal rather than a parameter. Only
				// immediate subfolder names are returned, not full paths.
				using (System.Data.DataTable folders = db.FillDataTable("EXEC xp_subdirs '" + EscapeLiteral(strParent) + "'"))
				{					
					foreach (DataRow folder in folders.Rows)
					{
						subFolders.Add(Convert.ToString(folder["subdirectory"]));
					}
				}
			}

			return subFolders;
        }

        /// <summary>
        /// Folders the exists.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="strPath">The string path.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        public static bool FolderExists(string connectionString, string strPath, SqlCredential credential = null)
		{
			using (SqlDatabase db = GetMasterDatabase(connectionString, credential))
			{
				// xp_fileexist returns one row with three columns. This reads "File is a
				// Directory", so a plain file with this path reports false.
				return db.SelectScalar<bool>("EXEC xp_fileexist @p0", false, "File is a Directory", strPath ?? string.Empty);
			}
        }

        /// <summary>
        /// Files the exists.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="strFile">The string file.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        public static bool FileExists(string connectionString, string strFile, SqlCredential credential = null)
		{
			using (SqlDatabase db = GetMasterDatabase(connectionString, credential))
			{
				// This reads "File Exists", which is false for a directory.
				return db.SelectScalar<bool>("EXEC xp_fileexist @p0", false, "File Exists", strFile ?? string.Empty);
			}
        }

        /// <summary>
        /// Creates the folder.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="strPath">The string path.</param>
        /// <param name="credential">The credential.</param>
        public static void CreateFolder(string connectionString, string strPath, SqlCredential credential = null)
		{
			using (SqlDatabase db = GetMasterDatabase(connectionString, credential))
			{
				// xp_create_subdir creates missing parent folders as well, on the server machine.
				db.Exec("EXEC xp_create_subdir @p0", strPath ?? string.Empty);
			}
        }

        /// <summary>
        /// Gets the active processes.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        public static List<string> GetActiveProcesses(string connectionString, SqlCredential credential = null)
		{
			using (SqlDatabase db = new SqlDatabase(connectionString, credential))
			{
				// Sessions of the current database other than this one. Each entry looks like
				// "[host] pid : program".
				return db.SelectList<string>("SELECT QUOTENAME(LTRIM(RTRIM(hostname))) + ' ' + LTRIM(RTRIM(hostprocess)) + ' : ' + LTRIM(RTRIM(program_name)) FROM sys.sysprocesses WHERE [dbid] = DB_ID() AND spid <> @@SPID");				
			}
		}

        /// <summary>
        /// Tests the database connection.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        public static bool TestDatabaseConnection(string connectionString, SqlCredential credential = null)
		{
			// The server check runs first, with its short timeout. An unreachable server therefore
			// returns false quickly instead of throwing on the longer open below.
			if (!TestServerConnection(connectionString, credential))
			{
				return false;
			}

            using (SqlConnection connection = new SqlConnection(connectionString, credential))
			{
				// The database counts as valid only if it contains an object named fnGetProperty;
				// an empty or foreign database returns false.
				SqlCommand cmd = new SqlCommand("SELECT OBJECT_ID('fnGetProperty')", connection);
				cmd.CommandType = CommandType.Text;
				connection.Open();
				using (SqlDataReader reader = cmd.ExecuteReader())
				{
					if (reader.HasRows)
					{
						while (reader.Read())
						{
							if (!reader.IsDBNull(0))
							{
								return true;
							}
						}
					}
				}
			}

			return false;
        }

        /// <summary>
        /// Tests the server connection and authorization.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="credential">The credential.</param>
        /// <param name="dbPass">The database pass.</param>
        /// <returns></returns>
        public static bool TestServerConnectionAndAuthorization(string connectionString, SqlCredential credential = null, SecureString dbPass = null)
		{
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connectionString);			
			// A 2-second connect timeout keeps the check short, at the cost of failing on slow
			// networks.
			builder.ConnectTimeout = 2;


			// The value may have the form "x|password". With exactly two parts only the part after
			// the bar is sent; any other shape is sent whole.
			var dbPassStr = dbPass != null ? dbPass.ConvertSecureStringToString().Split(new[] { '|' }) : null;

			string password = dbPass.ConvertSecureStringToString();
            
            if (dbPassStr != null && dbPassStr.Length==2)
            {
				password = dbPassStr[1];
			}
			using (SqlConnection connection = new SqlConnection(builder.ToString(), credential))
			{
				// Success means spAuthClient returned a non-null first column in some row.
				SqlCommand cmd = new SqlCommand("EXEC spAuthClient @p0", connection);
				cmd.CommandType = CommandType.Text;
				cmd.Parameters.AddWithValue("@p0", password ?? string.Empty);
				connection.Open();
				using (SqlDataReader reader = cmd.ExecuteReader())
				{
					if (reader.HasRows)
					{
						while (reader.Read())
						{
							if (!reader.IsDBNull(0))
							{
								return true;
							}
						}
					}
				}
			}

			return false;
		}

        /// <summary>
        /// Tests the server connection.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        public static bool TestServerConnection(string connectionString, SqlCredential credential = null)
		{
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connectionString);
			builder.InitialCatalog = "master";
			// Master plus a 2-second timeout checks only that the server answers and accepts the
			// login, whether or not the target database exists.
			builder.ConnectTimeout = 2;
			using (SqlConnection connection = new SqlConnection(builder.ToString(), credential))
			{
				SqlCommand cmd = new SqlCommand("SELECT @@VERSION", connection);
				cmd.CommandType = CommandType.Text;
				connection.Open();
				using (SqlDataReader reader = cmd.ExecuteReader())
				{
					if (reader.HasRows)
					{
						while (reader.Read())
						{
							if (!reader.IsDBNull(0))
							{
								return true;
							}
						}
					}
				}
			}

			return false;
        }

        /// <summary>
        /// Tests the backup permission.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="strPath">The string path.</param>
        /// <param name="credential">The credential.</param>
        public static void TestBackupPermission(string connectionString, string strPath, SqlCredential credential = null)
		{
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connectionString);
			builder.InitialCatalog = Backup_Restore_Permission_Name;
			// The probe database is created on first use with server defaults and takes its name
			// from the constant above.
			if (!DatabaseExists(builder.ToString(), credential))
			{
				using (SqlDatabase db = new SqlDatabase(connectionString, credential))
				{
					db.Exec("CREATE DATABASE [" + Backup_Restore_Permission_Name + "]");
				}
			}

			string strFile = Path.Combine(strPath, Backup_Restore_Permission_Name + ".tmp");
            // The backup file is written by the server into strPath. It is left in place so
            // TestRestorePermission can read it afterwards.
            SqlBackup pBackup = SqlBackup.Create(builder.ToString(), strFile, null, credential);
			pBackup.Name = Backup_Restore_Permission_Name;
			pBackup.Description = "Delete me!";
			// The call blocks until the backup finishes and rethrows its error, so a missing
			// permission surfaces here.
			pBackup.Start(true);

            try
            {
                // Cleanup failures are swallowed, so a failed drop does not hide a successful
                // permission test.
                DropDatabase(builder.ToString(), true, credential);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Tests the restore permission.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="strPath">The string path.</param>
        /// <param name="credential">The credential.</param>
        /// <exception>Unexpected restore name:  + strName</exception>
        public static void TestRestorePermission(string connectionString, string strPath, SqlCredential credential = null)
		{
			using (SqlDatabase db = new SqlDatabase(connectionString, credential))
			{
				string strFile = Path.Combine(strPath, Backup_Restore_Permission_Name + ".tmp");
				// This reads the file written by TestBackupPermission. It must run after that
				// test, with the same path.
				string strName = db.SelectScalar<string>("RESTORE HEADERONLY FROM DISK=@p0", null, "BackupName", strFile);
                if (strName != Backup_Restore_Permission_Name)
				{
					throw new Exception("Unexpected restore name: " + strName);
				}
			}
		}

        /// <summary>
        /// Checks whether the target database contains all the required database level hotfixes
        /// </summary>
        /// <param name="connectionString">Connection String</param>
        /// <param name="credential">Credentials</param>
        /// <returns>Check result</returns>
        public static WELNETEC.Support.CheckIsDatabasePatchedResult CheckIsDatabasePatched(string connectionString, SqlCredential credential = null)
        {
            using (SqlDatabase db = GetMasterDatabase(connectionString, credential))
            {
                // The full four-part product version string, such as "12.0.4100.1", is passed to
                // CheckPatchLevel.
                return CheckPatchLevel(db.SelectScalar<string>(
                    @"DECLARE @ProductVersion		NVARCHAR(20);
set @ProductVersion		= CONVERT(NVARCHAR(20),SERVERPROPERTY('ProductVersion')) ;
SELECT @ProductVersion;", ""));
            }
        }

        /// <summary>
        /// Simplistic SQL Server patch level checker, uses patch level as compare
        /// </summary>
        /// <param name="patchLevel">Patch Level</param>
        /// <returns></returns>
        public static WELNETEC.Support.CheckIsDatabasePatchedResult CheckPatchLevel(string patchLevel)
        {
            // SQL Server 2014 go 12.0, patch level 5000
            if ((patchLevel.StartsWith("12.0")) && (string.Compare(patchLevel, "12.0.5000.0", StringComparison.Ordinal) < 0))
            {
                // The comparison is ordinal on text, not numeric per part. Example: "12.0.4100.1"
                // sorts below "12.0.5000.0" and is reported with the required level.
                return new WELNETEC.Support.CheckIsDatabasePatchedResult(patchLevel, "12.0.5000.0", "SQL2014 SP2");
            }
            // SQL Server 2012 go 11.0, patch level 6020
            if ((patchLevel.StartsWith("11.0")) && (string.Compare(patchLevel, "11.0.6020.0", StringComparison.Ordinal) < 0))
            {
                return new WELNETEC.Support.CheckIsDatabasePatchedResult(patchLevel, "11.0.6020.0", "SQL2012 SP3");
            }

            // Empty strings mean no requirement applies, for versions outside the two checked.
            return new WELNETEC.Support.CheckIsDatabasePatchedResult("", "", "");
        }

        /// <summary>
        /// Escapes a value for use inside a bracket delimited identifier.
        /// </summary>
        /// <param name="name">The identifier.</param>
        /// <returns></returns>
        private static string EscapeIdentifier(string name)
        {
            // A closing bracket is doubled so the value stays inside [ ]. Example: "a]b" becomes
            // "a]]b".
            return name == null ? null : name.Replace("]", "]]");
        }

        /// <summary>
        /// Escapes a value for use inside a quoted string literal.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        private static string EscapeLiteral(string value)
        {
            // A single quote is doubled so the value stays inside ' '. Example: "O'Neil" becomes
            // "O''Neil".
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
