/*
 * Numbers the kinds of alarm detail log entries: alarm state steps 1 to 6, action plan entries 10
 * to 15.
 */
using System.Diagnostics.CodeAnalysis;

namespace Solrovia.Unison.Abstractions.Enums
{
    public enum AlarmDetailLogType
    {
        None = 0,

        AlarmState = 1,

        TakeOver = 2,

        Acknowledge = 3,

        DeAcknowledge = 4,

        Restore = 5,

        Close = 6,

        /// <summary>
        /// Values 7 to 9 are unused.
        /// </summary>
        ActionPlanStepState = 10,

        ActionPlanStepComment = 11,

        ActionPlanState = 12,
        ActionPlanStarted = 13,
        ActionPlanCancelled = 14,
        ActionPlanExecuted = 15,

    }
}
