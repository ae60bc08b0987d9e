using System;
using System.Collections.Generic;
using System.Linq;

namespace Solrovia.Unison.Common.DbHistory
{
    /// <summary>
    /// Follows the database change history of one context: each CheckHistory hands the changes
    /// made since the last safe version to the context as one batch. Runs on the thread that
    /// called InitInThread.
    /// </summary>
    public abstract class DbHistoryManager : IDisposable
    {
        private readonly bool _enabled;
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

        public void CheckHistory()
        {
            if (!_enabled || _context == null)
                return;
            try
            {
                var newSafeVersion = _context.GetSafeVersion();
                if (newSafeVersion <= LastSafeVersion)
                    return;

                var batch = new DBHistoryBatch
                {
                    LastSafeVersion = LastSafeVersion,
                    NewSafeVersion = newSafeVersion,
                    ChangedTables = new HashSet<string>(_context.GetChangedTables(LastSafeVersion, newSafeVersion))
                };
                foreach (var table in batch.ChangedTables.Where(_context.NeedEntityUpdates))
                    batch.ChangedEntities[table] = _context.GetChangedEntities(table, LastSafeVersion, newSafeVersion).ToList();

                _context.ProcessHistoryBatch(batch.LastSafeVersion, batch.NewSafeVersion, batch.ChangedTables, batch.ChangedEntities);
                // A failed batch keeps the old version, so it is read again on the next check.
                LastSafeVersion = newSafeVersion;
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
            try
            {
                _context.MoveSubscriber(LastSafeVersion);
            }
            catch (Exception ex)
            {
                LogError($"Moving the history subscriber to version {LastSafeVersion} failed: {ex.Message}");
            }
        }

        public void Dispose()
        {
            _context = null;
        }

        protected abstract void LogError(string message);

        protected abstract void LogInfo(string message);

        protected abstract void LogUnhandledException(Exception ex);
    }
}
