/*
 * Flat log snapshot of an alarm, with alarm type, queue, node and event each copied as a key and a
 * name.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using System;

    public interface IAlarmLog : IDatabaseEntity
    {
        DateTime ActivatedDate { get; set; }

        DateTime DeactivatedDate { get; set; }

        /// <summary>
        /// Unlike on IAlarm, the step dates and operator keys here are not nullable.
        /// </summary>
        DateTime AckDate { get; set; }

        int AckOperatorPK { get; set; }

        string AckOperatorName { get; set; }

        DateTime ResetDate { get; set; }

        int ResetOperatorPK { get; set; }

        string ResetOperatorName { get; set; }

        DateTime CloseDate { get; set; }

        int CloseOperatorPK { get; set; }

        string CloseOperatorName { get; set; }

        int AlarmTypePK { get; set; }

        string AlarmTypeName { get; set; }

        int AlarmQueuePK { get; set; }

        string AlarmQueueName { get; set; }

        int Priority { get; set; }

        int NodePK { get; set; }

        string NodeName { get; set; }

        int EventPK { get; set; }

        string EventName { get; set; }

        int EventValue { get; set; }

        string EventText { get; set; }

        DateTime SourceDate { get; set; }

        /// <summary>
        /// TestMode and RecycleCount are copied from the alarm fields of the same names.
        /// </summary>
        bool TestMode { get; set; }

        int RecycleCount { get; set; }

        DateTime LogDate { get; set; }

        string NodeLabel { get; set; }

        string NodeDescription { get; set; }

        string AckSourceIP { get; set; }

        string ResetSourceIP { get; set; }

        string CloseSourceIP { get; set; }

        long Version { get; }

        /// <summary>
        /// Take-over fields are kept here, but the de-acknowledge fields of IAlarm have no
        /// counterpart in this log.
        /// </summary>
        DateTime TakeOverDate { get; set; }

        string TakeOverOperatorName { get; set; }

        int TakeOverOperatorPK { get; set; }

        string TakeOverSourceIP { get; set; }
        /// <summary>
        /// The source operator and user keys are plain ints here, not nullable as on IAlarm.
        /// </summary>
        int SourceOperatorPK { get; set; }
        int SourceUserPK { get; set; }
        string SourcePersonName { get; set; }
    }
}
