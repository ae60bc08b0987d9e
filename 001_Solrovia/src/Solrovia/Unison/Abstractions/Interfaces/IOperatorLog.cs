using Solrovia.Unison.Abstractions.Enums;
using System;

namespace Solrovia.Unison.Abstractions.Interfaces
{
    /// <summary>
    /// Audit record of one operator change; copies names such as ObjectName and OperatorName so the
    /// entry stays readable after the source row is renamed or deleted.
    /// </summary>
    public interface IOperatorLog : IDatabaseEntity
    {
        /// <summary>
        /// Together with ObjectPK, identifies the changed row; the key alone is ambiguous without
        /// the table.
        /// </summary>
        string ObjectTable { get; set; }
        int ObjectPK { get; set; }

        /// <summary>
        /// The name of the object that was manipulated, e.g. the 
        /// name of the User that was amended.
        /// </summary>
        string ObjectName { get; set; }
        int OperatorPK { get; set; }
        string OperatorName { get; set; }
        bool IsMaster { get; set; }
        LogOperatorAction DBAction { get; set; }
        string LogMessage { get; set; }
        Guid? ViewID { get; set; }

        /// <summary>
        /// In multi part save operations, the commit time's LogID from ie. tTransaction table
        /// </summary>
        Guid BatchID { get; set; }
        string ClientName { get; set; }
        DateTime LogDate { get; set; }
        /// <summary>
        /// Read-only, so callers can read the row version but never set it.
        /// </summary>
        long Version { get; }
    }
}
