/*
 * Transaction handle with explicit Commit and Rollback; because it is IDisposable, a using block
 * can scope it.
 */
using System;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface ITransactionContext : IDisposable
    {
        void Commit();
        void Rollback();
    }
}
