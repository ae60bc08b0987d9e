using System.Collections.Generic;
using System.Data.Linq;
using System.Transactions;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// This delegeate is called for each batch that is to be processed. if not all changes should be processed, for example changes made by a task only activate every x seconds,
    /// safeStopVersion should be set to reflect this, if all changes should be pocessed safeStopVersion should be set to long.MaxValue.
    /// </summary>
    /// <param name="startVersion"></param>
    /// <param name="safeStopVersion"></param>
    public delegate void DbBatchHandler(long startVersion, long safeStopVersion);

    /// <summary>
    /// Called when changes are made to the specified table.
    /// </summary>
    /// <param name="tableName"></param>
    /// <param name="startVersion"></param>
    /// <param name="safeStopVersion"></param>
    public delegate void DbNofifyHandler(string tableName, long startVersion, long safeStopVersion);

    /// <summary>
    /// This delegate is called when a certain action (create/update/delete) is performed on a database object for which the event is registered.
    /// </summary>
    public delegate void DbObjectActionHandler<T>(T pObject, DatabaseAction eAction);

    /// <summary>
    /// Called with the version range of a change batch on a registered table; safeStopVersion
    /// bounds the changes that may be processed.
    /// </summary>
    public delegate void DbTableNotificationHandler(long startVersion, long safeStopVersion);

    /// <summary>
    /// Carries the changed objects of one table together with the version range they were read
    /// from.
    /// </summary>
    public delegate void DbTableNotificationObjectActionHandler<T>(IEnumerable<T> objects, long startVersion, long safeStopVersion);
}
