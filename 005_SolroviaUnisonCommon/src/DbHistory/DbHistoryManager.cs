using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Solrovia.Unison.Common.DbHistory
{
    /// <summary>
    /// Follows the database change history: each CheckHistory reads the safe version through the
    /// manager's own context and, when it has moved, hands every registered consumer the changes
    /// since the version that consumer last processed, as one batch on the consumer's own thread.
    /// </summary>
    public abstract class DbHistoryManager : IDisposable
    {
        private readonly bool _enabled;
        private readonly object _consumersLock = new object();
        private readonly Dictionary<IDbHistoryContext, (DBHistoryConsumer Consumer, SynchronizationContext SyncContext)> _consumers =
            new Dictionary<IDbHistoryContext, (DBHistoryConsumer Consumer, SynchronizationContext SyncContext)>();
        private IDbHistoryContext _context;

        protected DbHistoryManager(bool enabled)
        {
            _enabled = enabled;
        }

        public long LastSafeVersion { get; private set; }

        /// <summary>
        /// History starts at the context's current safe version; older changes are not replayed.
        /// </summary>
        public void InitInThread(IDbHistoryContext context)
        {
            _context = context;
            if (!_enabled)
                return;
            LastSafeVersion = context.GetSafeVersion();
            LogInfo($"Database history followed from version {LastSafeVersion}");
        }

        /// <summary>
        /// The consumer gets the changes after the manager's current version, on syncContext (or
        /// directly on the history thread when it is null).
        /// </summary>
        public void AddConsumer(IDbHistoryContext context, SynchronizationContext syncContext)
        {
            lock (_consumersLock)
                _consumers[context] = (new DBHistoryConsumer { Context = context, LastSafeVersion = LastSafeVersion }, syncContext);
        }

        public void RemoveConsumer(IDbHistoryContext context)
        {
            lock (_consumersLock)
                _consumers.Remove(context);
        }

        public void CheckHistory()
        {
            if (!_enabled || _context == null)
                return;
            try
            {
                var newSafeVersion = _context.GetSafeVersion();
                if (newSafeVersion <= LastSafeVersion)
                    return;
                LastSafeVersion = newSafeVersion;
                foreach (var consumer in Consumers())
                    Run(consumer.SyncContext, () => ProcessBatch(consumer.Consumer, newSafeVersion));
            }
            catch (Exception ex)
            {
                LogUnhandledException(ex);
            }
        }

        public void CheckSubscribersToMove()
        {
            if (!_enabled || _context == null)
                return;
            foreach (var consumer in Consumers())
            {
                Run(consumer.SyncContext, () =>
                {
                    try
                    {
                        consumer.Consumer.Context.MoveSubscriber(consumer.Consumer.LastSafeVersion);
                    }
                    catch (Exception ex)
                    {
                        LogError($"Moving the history subscriber to version {consumer.Consumer.LastSafeVersion} failed: {ex.Message}");
                    }
                });
            }
        }

        /// <summary>
        /// Runs on the consumer's thread. A failed batch keeps the consumer's version, so the
        /// changes are read again with the next one.
        /// </summary>
        private void ProcessBatch(DBHistoryConsumer consumer, long newSafeVersion)
        {
            if (newSafeVersion <= consumer.LastSafeVersion)
                return;
            try
            {
                var context = consumer.Context;
                var batch = new DBHistoryBatch
                {
                    LastSafeVersion = consumer.LastSafeVersion,
                    NewSafeVersion = newSafeVersion,
                    ChangedTables = new HashSet<string>(context.GetChangedTables(consumer.LastSafeVersion, newSafeVersion))
                };
                foreach (var table in batch.ChangedTables.Where(context.NeedEntityUpdates))
                    batch.ChangedEntities[table] = context.GetChangedEntities(table, batch.LastSafeVersion, newSafeVersion).ToList();

                context.ProcessHistoryBatch(batch.LastSafeVersion, batch.NewSafeVersion, batch.ChangedTables, batch.ChangedEntities);
                consumer.LastSafeVersion = newSafeVersion;
            }
            catch (Exception ex)
            {
                LogUnhandledException(ex);
            }
        }

        private List<(DBHistoryConsumer Consumer, SynchronizationContext SyncContext)> Consumers()
        {
            lock (_consumersLock)
                return _consumers.Values.ToList();
        }

        private static void Run(SynchronizationContext syncContext, Action action)
        {
            if (syncContext == null)
                action();
            else
                syncContext.Post(_ => action(), null);
        }

        public void Dispose()
        {
            _context = null;
            lock (_consumersLock)
                _consumers.Clear();
        }

        protected abstract void LogError(string message);

        protected abstract void LogInfo(string message);

        protected abstract void LogUnhandledException(Exception ex);
    }
}
