using System.Data;
using System.Data.Entity;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Data.Context
{
	/// <summary>
	/// A transaction begun on a context's connection. While it is open, UnisonDataConfiguration
	/// .UsingTransaction is set on this thread, so commands run without the retrying strategy;
	/// Dispose rolls back what was not committed and restores the flag.
	/// </summary>
	internal sealed class TransactionContext : ITransactionContext
	{
		private readonly DbContextTransaction _transaction;
		private readonly bool _wasUsingTransaction;

		public TransactionContext(Database database, IsolationLevel? isolationLevel)
		{
			_wasUsingTransaction = UnisonDataConfiguration.UsingTransaction;
			UnisonDataConfiguration.UsingTransaction = true;
			_transaction = isolationLevel.HasValue ? database.BeginTransaction(isolationLevel.Value) : database.BeginTransaction();
		}

		public void Commit()
		{
			_transaction.Commit();
		}

		public void Rollback()
		{
			_transaction.Rollback();
		}

		public void Dispose()
		{
			_transaction.Dispose();
			UnisonDataConfiguration.UsingTransaction = _wasUsingTransaction;
		}
	}
}
