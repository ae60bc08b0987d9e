/*
 * Log row for one change on an alarm. It stores the previous and new state as strings, with the
 * alarm key, an optional action key, optional operator data and source IP.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using System;
    using Solrovia.Unison.Abstractions.Enums;

    public interface IAlarmDetailLog : IDatabaseEntity
    {
        int? OperatorPK { get; set; }

        string OperatorName { get; set; }

        string ActionName { get; set; }

        DateTime LogDate { get; set; }

        /// <summary>
        /// The states are free strings rather than an enum, so their content is set by whatever
        /// code writes the log.
        /// </summary>
        string PrevState { get; set; }

        string NewState { get; set; }

        AlarmDetailLogType LogType { get; set; }

        int AlarmPK { get; set; }

        int? AlarmActionPK { get; set; }

        long Version { get; }

        string SourceIP { get; set; }

        AlarmDetailLogFlags LogFlags { get; set; }
    }
}
