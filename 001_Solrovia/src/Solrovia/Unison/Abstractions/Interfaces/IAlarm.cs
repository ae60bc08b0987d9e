/*
 * Live alarm state. Each handling step (acknowledge, reset, close, de-acknowledge, take over) has
 * its own nullable date, nullable operator key, operator name and source IP, so a step that has
 * not happened stays null. Active, UserState and LastChanged are read-only.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using System;
    using Solrovia.Unison.Abstractions.Enums;

    public interface IAlarm : IDatastoreEntity
    {
        int Priority { get; set; }
        
        bool TestMode { get; set; }

        int EventValue { get; set; }

        string EventText { get; set; }

        DateTime SourceDate { get; set; }

        string Cookie { get; set; }

        DateTime ActivatedDate { get; set; }

        DateTime DeactivatedDate { get; set; }

        /// <summary>
        /// AckDate is nullable, while ActivatedDate, DeactivatedDate and ReactivatedDate are not;
        /// only the operator steps can be missing.
        /// </summary>
        DateTime? AckDate { get; set; }

        int? AckOperatorPK { get; set; }

        string AckOperatorName { get; set; }

        DateTime? ResetDate { get; set; }

        int? ResetOperatorPK { get; set; }

        string ResetOperatorName { get; set; }

        DateTime? CloseDate { get; set; }

        int? CloseOperatorPK { get; set; }

        string CloseOperatorName { get; set; }

        int RecycleCount { get; set; }

        bool IsCommandInit { get; set; }

        DateTime ReactivatedDate { get; set; }

        /// <summary>
        /// Active has no setter, so callers cannot switch it directly through this interface.
        /// </summary>
        bool Active { get; }

        AlarmUserState UserState { get; }

        string AckSourceIP { get; set; }

        string ResetSourceIP { get; set; }

        string CloseSourceIP { get; set; }

        DateTime? DeAckDate { get; set; }

        string DeAckOperatorName { get; set; }

        DateTime? TakeOverDate { get; set; }

        string TakeOverOperatorName { get; set; }

        int? DeAckOperatorPK { get; set; }

        string DeAckSourceIP { get; set; }

        int? TakeOverOperatorPK { get; set; }

        string TakeOverSourceIP { get; set; }

        /// <summary>
        /// AlarmFlags uses its own enum type.
        /// </summary>
        AlarmFlags AlarmFlags { get; set; }
        
        /// <summary>
        /// The source fields say who raised the alarm, either an operator key or a user key, plus a
        /// person name; both keys are nullable.
        /// </summary>
        int? SourceOperatorPK { get; set; }

        int? SourceUserPK { get; set; }

        string SourcePersonName { get; set; }
        
        /// <summary>
        /// LastChanged is read-only, like Version on the base interface.
        /// </summary>
        DateTime LastChanged { get; }
    }
}
