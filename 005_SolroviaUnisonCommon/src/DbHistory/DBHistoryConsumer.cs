using System.Collections.Generic;

namespace Solrovia.Unison.Common.DbHistory
{
    internal class DBHistoryConsumer
    {
        public IDbHistoryContext Context { get; set; }
        public int? SubscriberPK { get; set; }
        public long LastSafeVersion { get; set; }
        /// <summary>
        /// If the specified version is newer than the consumer's last safe version
        /// and the specified table is requested for full updates, return true
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="unsafeTableVersion"></param>
        /// <returns></returns>
        public bool NeedEntityUpdate(string tableName, long unsafeTableVersion)
        {
            // The comparison is strict, so a version equal to LastSafeVersion counts as already
            // consumed. Context is consulted only when the version passes and must be set by then.
            return unsafeTableVersion > LastSafeVersion && Context.NeedEntityUpdates(tableName);
        }
        /// <summary>
        /// Keeps track of update blocks the consumer has already seen
        /// </summary>
        public HashSet<long> SeenUnsafeEntityVersions { get; set; } = new HashSet<long>();
    }
}
