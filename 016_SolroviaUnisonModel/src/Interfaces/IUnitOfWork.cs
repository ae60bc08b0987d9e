/*
 * Minimal unit of work: SaveChanges persists pending changes, and Dispose releases the resources
 * behind them.
 */
using System;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface IUnitOfWork : IDisposable
    {
        int SaveChanges();
    }
}
