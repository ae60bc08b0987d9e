using Solrovia.Unison.Abstractions.Interfaces;
using System.Collections.Generic;

namespace Solrovia.Unison.Common.DbHistory
{
    /// <summary>
    /// ChangedTables starts null until it is assigned. ChangedEntities is created empty and cannot
    /// be replaced, only filled.
    /// </summary>
    public class DBHistoryBatch
    {
        /// <summary>
        /// List of every table for which update block started on in the range of upper and lower history bounds
        /// </summary>
        public HashSet<string> ChangedTables { get; set; }
        public Dictionary<string, List<IDatastoreEntity>> ChangedEntities { get; } = new Dictionary<string, List<IDatastoreEntity>>();
        public long LastSafeVersion { get; set; }
        public long NewSafeVersion { get; set; }
    }
}
