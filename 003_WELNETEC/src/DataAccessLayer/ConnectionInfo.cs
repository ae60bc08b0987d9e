/*
 * Adapts a server connection description to IConnectionInfo. It holds main and log connection
 * strings that have no user or password, and keeps the matching SqlCredential objects beside them.
 * The extension methods pair each string with its credential in a ContextConnectionStringInfo.
 */
using WELNETEC.Support.DatabaseConnection;
using System;
using System.Data.SqlClient;

namespace WELNETEC.DataAccessLayer
{
	public class ServerDBConnectionInfo :IConnectionInfo
	{
		public string MainConnectionString { get; }

		public string LogConnectionString { get; }

		public SqlCredential MainCredential { get; }

		public SqlCredential LogCredential { get; }


		public ServerDBConnectionInfo(ServerDatabaseConnectionInfo connectionInfo)
		{
			this.MainConnectionString = connectionInfo.MainConnectionStringWithoutUserAndPassword;
			this.LogConnectionString = connectionInfo.LogConnectionStringWithoutUserAndPassword;
			this.MainCredential = connectionInfo.MainConnectionCredential;
			this.LogCredential = connectionInfo.LogConnectionCredential;
		}

		/// <summary>
		/// Only the main connection string is checked: a null, empty or whitespace-only value
		/// throws, while an unset log string passes.
		/// </summary>
		public void EnsureValid()
		{
			if (string.IsNullOrWhiteSpace(this.MainConnectionString))
			{
				throw new InvalidOperationException("MainConnectionString is not set.");
			}
		}

		/// <summary>
		/// The database name is not used; every call returns the log credential given to the
		/// constructor.
		/// </summary>
		public SqlCredential GetLogSessionCredential(string dbName)
		{
			return this.LogCredential;
		}
	}

	public static class ConnectionInfoExtensions
	{

		public static ContextConnectionStringInfo GetMainConnectionStringInfo(this IConnectionInfo source)
			=> new ContextConnectionStringInfo(source.MainConnectionString, source.MainCredential);

		public static ContextConnectionStringInfo GetLogConnectionStringInfo(this IConnectionInfo source)
			=> new ContextConnectionStringInfo(source.LogConnectionString, source.LogCredential);


	}
}
