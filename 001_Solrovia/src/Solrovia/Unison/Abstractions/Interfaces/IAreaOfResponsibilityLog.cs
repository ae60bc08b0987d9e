/*
 * Log row for an area of responsibility event. The log type says what happened, and the source and
 * target operator and machine are each stored as a key with a name.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using System;
    using Solrovia.Unison.Abstractions.Enums;

    public interface IAreaOfResponsibilityLog : IDatabaseEntity
    {
        int AreaOfResponsibilityPK { get; set; }

        string AreaOfResponsibilityName { get; set; }

        int SourceOperatorPK { get; set; }

        string SourceOperatorName { get; set; }

        int TargetOperatorPK { get; set; }

        string TargetOperatorName { get; set; }

        int SourceMachinePK { get; set; }

        string SourceMachineName { get; set; }

        int TargetMachinePK { get; set; }

        string TargetMachineName { get; set; }

        AreaOfResponsibilityLogType LogType { get; set; }

        DateTime LogDate { get; set; }

        long Version { get; }
        /// <summary>
        /// TargetSubscriberPK has no name field to go with it, unlike the other keys here.
        /// </summary>
        int TargetSubscriberPK { get; set; }
    }
}
