using Solrovia.Unison.Abstractions.Enums;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// Base of the triggers that start alarm procedure actions.
    /// </summary>
    public abstract class AbstractTrigger
    {
        /// <summary>
        /// Trigger codes an alarm procedure writes to its action log, beside those of
        /// ActionTriggerCode: a manual action is ActionTriggerCode.Manual, the others follow its
        /// last value.
        /// </summary>
        public enum AlarmProcedureTriggerCode
        {
            ManualAction = ActionTriggerCode.Manual,
            AutoAction = ActionTriggerCode.ManualResetTimeExtension + 1,
            AutoReturn,
            AutoIgnore,
            TakeOverComplete
        }
    }
}
