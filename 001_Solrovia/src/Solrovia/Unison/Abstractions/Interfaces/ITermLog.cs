/*
 * Declares a database log entry for a term event: node and event keys with their names, the
 * event's active, value, text, blocked and test-mode state, source and log dates, and the source
 * operator, user and person.
 */
using Solrovia.Unison.Abstractions.Enums;
using System;

namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface ITermLog : IDatabaseEntity
    {
        int NodePK { get; set; }
        string NodeName { get; set; }
        int EventPK { get; set; }
        string EventName { get; set; }
        bool Active { get; set; }
        int EventValue { get; set; }
        string EventText { get; set; }
        bool Blocked { get; set; }
        bool TestMode { get; set; }
        DateTime SourceDate { get; set; }
        DateTime LogDate { get; set; }
        /// <summary>
        /// This has only a getter, so callers cannot set the version through this interface.
        /// </summary>
        long Version { get; }
        bool SysReset { get; set; }
        string NodeLabel { get; set; }
        int SourceOperatorPK { get; set; }
        int SourceUserPK { get; set; }
        string SourcePersonName { get; set; }
    }
}
