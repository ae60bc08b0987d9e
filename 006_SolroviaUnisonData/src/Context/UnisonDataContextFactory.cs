using System.Data.SqlClient;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Data.Context
{
	/// <summary>
	/// Creates the EF data contexts of the main database: either each on its own connection from
	/// the connection string (tagged with the application name), or all on one open connection
	/// that share its transaction.
	/// </summary>
	public class UnisonDataContextFactory : IUnisonDataContextFactory
	{
		private readonly string _connectionString;
		private readonly SqlConnection _connection;
		private readonly SqlTransaction _transaction;

		public UnisonDataContextFactory(string connectionString, string applicationName)
		{
			_connectionString = new SqlConnectionStringBuilder(connectionString) { ApplicationName = applicationName }.ConnectionString;
		}

		public UnisonDataContextFactory(SqlConnection connection, SqlTransaction transaction)
		{
			_connection = connection;
			_transaction = transaction;
		}

		/// <summary>
		/// Command timeout in seconds given to each new context; null keeps the provider default.
		/// </summary>
		public int? CommandTimeout { get; set; }

		public IUnisonDataContext NewContext()
		{
			UnisonDataContext context;
			if (_connection == null)
			{
				context = new UnisonDataContext(_connectionString);
			}
			else
			{
				// The context neither owns nor closes the shared connection.
				context = new UnisonDataContext(_connection, false);
				context.Database.UseTransaction(_transaction);
			}

			if (CommandTimeout.HasValue)
				context.CommandTimeout = CommandTimeout;
			return context;
		}
	}
}
