using Solrovia.Unison.Abstractions.Interfaces;
using System.Collections.Generic;

namespace Solrovia.Unison.Common.DbHistory
{
    /// <summary>
    /// The database context whose change history a DbHistoryManager follows.
    /// </summary>
    public interface IDbHistoryContext
    {
        /// <summary>
        /// Whether the changed entities of a table must be loaded (someone listens for them).
        /// </summary>
        bool NeedEntityUpdates(string tableName);

        /// <summary>
        /// The highest version below which every change is committed.
        /// </summary>
        long GetSafeVersion();

        /// <summary>
        /// The tables with changes in (fromVersion, toVersion].
        /// </summary>
        IEnumerable<string> GetChangedTables(long fromVersion, long toVersion);

        /// <summary>
        /// The entities of a table changed in (fromVersion, toVersion].
        /// </summary>
        IEnumerable<IDatastoreEntity> GetChangedEntities(string tableName, long fromVersion, long toVersion);

        /// <summary>
        /// Hands one batch of changes to the context's tables and listeners.
        /// </summary>
        void ProcessHistoryBatch(long startVersion, long safeStopVersion, IEnumerable<string> changedTables, IReadOnlyDictionary<string, List<IDatastoreEntity>> changedEntities);

        /// <summary>
        /// Records that this context's subscriber has consumed the history up to the version.
        /// </summary>
        void MoveSubscriber(long safeVersion);
    }
}
