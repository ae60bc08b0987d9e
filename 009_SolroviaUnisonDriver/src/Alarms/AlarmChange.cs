/*
 * Wraps one changed alarm and works out an alarm-specific change type from the generic change kind
 * and the alarm's own date flags.
 */
using Solrovia.Unison.Driver.Core;

namespace Solrovia.Unison.Driver.Alarms
{
    /// <summary>
    /// Unison driver alarm change class
    /// </summary>
    public class AlarmChange : Change<AlarmInfo>
    {
        /// <summary>
        /// The alarm
        /// </summary>
        public AlarmInfo Alarm => ChangeData;

        /// <summary>
        /// The type of change
        /// </summary>
        public AlarmChangeType AlarmChangeType
        {
            get
            {
                if (ChangeType == ChangeType.Added)
                {
                    return AlarmChangeType.Create;
                }

                // Tested before reset and acknowledge, so an alarm that is closed or deleted
                // reports Close even if it was also reset or acknowledged.
                if (ChangeType == ChangeType.Deleted || ChangeData.IsClosed || ChangeData.IsDeleted)
                {
                    return AlarmChangeType.Close;
                }

                if (ChangeData.IsReset)
                {
                    return AlarmChangeType.Reset;
                }

                if (ChangeData.IsAcknowledged)
                {
                    return AlarmChangeType.Acknowledge;
                }

                // An updated alarm with no close, reset or acknowledge date falls back to Create,
                // so None is never returned.
                return AlarmChangeType.Create;
            }
        }
    }
}
