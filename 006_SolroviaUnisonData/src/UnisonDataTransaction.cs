/*
 * Pairs a data context with a transaction begun on it at read-uncommitted or snapshot isolation,
 * and is created only through the two factory methods. The caller works through Context, calls
 * Commit to keep the work, and then disposes the object. Disposing it disposes both the
 * transaction and the context, so the context's lifetime ends with this object.
 */
using System;
using System.Data;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;
using Solrovia.Unison.Support;

namespace Solrovia.Unison.Data
{
    public class UnisonDataTransaction : IDisposable
    {
        private readonly IUnisonDataContext _context;
        private readonly ITransactionContext _transactionContext;

        private UnisonDataTransaction(IUnisonDataContext context, ITransactionContext transactionContext)
        {
            _context = context;
            _transactionContext = transactionContext;
        }

        public static UnisonDataTransaction ReadUncommitedFor(IUnisonDataContext context)
        {
            var transactionContext = context.BeginTransaction(IsolationLevel.ReadUncommitted);
            return new UnisonDataTransaction(context, transactionContext);
        }

        public static UnisonDataTransaction SnapshotFor(IUnisonDataContext context)
        {
            var transactionContext = context.BeginTransaction(IsolationLevel.Snapshot);
            return new UnisonDataTransaction(context, transactionContext);
        }

        public IUnisonDataContext Context
        {
            get { return _context; }
        }

        public void Commit()
        {
            _transactionContext.Commit();
        }

        public void Dispose()
        {
            // The transaction is disposed before its context; if Commit was not called, the
            // outcome is left to the transaction's own Dispose.
            _transactionContext.Dispose();
            _context.Dispose();
        }
    }
}
