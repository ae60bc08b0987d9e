using System;
using System.Windows.Forms;

using WELNETEC.Support;

using Solrovia.Unison.Abstractions.Enums;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// Represents an entry in the Alarm History Log in the Ops UI, or Event Log in the Config UI.
    /// </summary>
    public class AlarmHistory
    {
        /// <summary>
        /// Create an instance of AlarmHistory.
        /// </summary>
        /// <param name="isDetail">Whether the log event is for an alarm detail, or a method call.</param>
        /// <param name="callType">The type of method call made. Only applicable to method calls.</param>
        /// <param name="detailType">The type of alarm detail event. Only applicable to alarm details.</param>
        /// <param name="detailFlags">The flags set for the log event. Only applicable to alarm details.</param>
        /// <param name="actionName">The name of the alarm method action.</param>
        /// <param name="text1">
        /// The 1st piece of additional text for the log event.
        /// <para>For methods this is the method name</para>
        /// <para>For actions and details this is the old text.</para>
        /// </param>
        /// <param name="text2">
        /// The 2nd piece of additional text for the log event.
        /// <para>For methods this is the node name</para>
        /// <para>For actions and details this is the new text.</para>
        /// </param>
        /// <param name="success">Whether the method call was successful. Only applicable to method calls.</param>
        public AlarmHistory(bool isDetail, MethodCallLogType callType, AlarmDetailLogType detailType, AlarmDetailLogFlags detailFlags, string actionName, string text1, string text2, bool success)
        {
            // Detail entries build all three texts from the type and flags. Method calls build
            // them from the call type and the names.
            if (isDetail)
            {
                ActionNameFormatted = GetDetailActionName(detailType, detailFlags, actionName);
                // Previous text is rebuilt from the flags stored after the change. For example,
                // Acknowledge clears Acknowledged from the current flags to show the earlier
                // state.
                OldStateFormatted = GetPrevText(detailType, detailFlags, text1);
                NewStateFormatted = GetNewText(detailType, detailFlags, text2);
            }
            else
            {
                // text1 and text2 reach GetMethodActionName as node and method, so a blank action
                // name renders as text1 followed by text2.
                ActionNameFormatted = GetMethodActionName(callType, actionName, text1, text2);

                // The node and method prefix is added only when an action name exists. Otherwise
                // the action column already shows them, so they are not repeated here.
                var addNodeMethod = string.IsNullOrWhiteSpace(actionName) ? string.Empty : string.Format("{0} - {1} - ", text2, text1);
                // The old state of a method call is always "not executed". Only the new state
                // depends on success.
                OldStateFormatted = addNodeMethod + Properties.Resources.AlarmDetails_MethodNotExecuted;
                NewStateFormatted = addNodeMethod + (success ? Properties.Resources.AlarmDetails_MethodExecuted : Properties.Resources.AlarmDetails_MethodNotExecuted);
            }
        }

        /// <summary>
        /// Gets or sets the date for the log event.
        /// </summary>
        public DateTime LogDate { get; set; }

        /// <summary>
        /// Gets or sets the ID of the operator who caused the log event.
        /// </summary>
        public int? OperatorPK { get; set; }
        
        /// <summary>
        /// Gets or sets the name of the operator who caused the log event.
        /// </summary>
        public string OperatorName { get; set; }

        /// <summary>
        /// Gets or sets the type of log event.
        /// </summary>
        public AlarmHistoryType LogType { get; set; }

        /// <summary>
        /// Gets the name of the method action called.
        /// </summary>
        public string ActionNameFormatted { get; private set; }

        /// <summary>
        /// Gets the new state of the log event; formatted.
        /// </summary>
        public string NewStateFormatted { get; private set; }

        /// <summary>
        /// Gets the previous state of the log event; formatted.
        /// </summary>
        public string OldStateFormatted { get; private set; }

        /// <summary>
        /// Gets the DateTime representing the Local value of <see cref="LogDate"/>.
        /// </summary>
        public DateTime LogDateLocal
        {
            get
            {
                // Tools.MinDateTime is returned unchanged, so the sentinel is not moved by a time
                // zone offset during conversion.
                if (LogDate == Tools.MinDateTime) { return LogDate; }

                return LogDate.ToLocalTime();
            }
        }

        private string GetMethodActionName(MethodCallLogType logType, string name, string node, string method)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                name = string.Format("{0} - {1}", method, node);
            }

            // Auto actions show the bare name with no call type prefix. Every other type prefixes
            // it, as in "Command: name".
            if (logType == MethodCallLogType.AutoAction)
            {
                return name;
            }

            return $"{GetMethodCallLogText(logType)}: {name}";
        }

        private string GetDetailActionName(AlarmDetailLogType logType, AlarmDetailLogFlags flags, string name)
        {
            // Action plan entries show their own name. All other detail types show a fixed
            // operation text.
            return logType switch
            {
                AlarmDetailLogType.ActionPlanExecuted or
                AlarmDetailLogType.ActionPlanStarted or
                AlarmDetailLogType.ActionPlanCancelled => name,
                _ => GetAlarmDetailOperationText(logType, flags),
            };
        }

        private string GetPrevText(AlarmDetailLogType type, AlarmDetailLogFlags flags, string comment)
        {
            switch (type)
            {
                case AlarmDetailLogType.AlarmState:
                    // ActivateAlarm toggles the alarm state, so the previous state is the current
                    // flags with AlarmState inverted.
                    return flags.HasFlag(AlarmDetailLogFlags.Active) ? GetAlarmDetailFlagsText(flags & ~AlarmDetailLogFlags.Active) : GetAlarmDetailFlagsText(flags | AlarmDetailLogFlags.Active);
                // Takeover does not change flags, so the before and after texts are the same.
                case AlarmDetailLogType.TakeOver:       return GetAlarmDetailFlagsText(flags);
                case AlarmDetailLogType.Acknowledge:    return GetAlarmDetailFlagsText(flags & ~AlarmDetailLogFlags.Acked);
                case AlarmDetailLogType.DeAcknowledge:  return GetAlarmDetailFlagsText(flags | AlarmDetailLogFlags.Acked);
                case AlarmDetailLogType.Restore:        return GetAlarmDetailFlagsText(flags & ~AlarmDetailLogFlags.Restored);
                case AlarmDetailLogType.Close:          return GetAlarmDetailFlagsText(flags & ~AlarmDetailLogFlags.Closed);
                // Started and Cancelled read ActionPlanStatus in opposite directions for the
                // previous state. The new state reads it the same way for both.
                case AlarmDetailLogType.ActionPlanStarted:      return string.Format("{0} - {1}", flags.HasFlag(AlarmDetailLogFlags.Completed) ? Properties.Resources.AlarmDetails_ActionPlanNotCompleted : Properties.Resources.AlarmDetails_ActionPlanCompleted, comment);
                case AlarmDetailLogType.ActionPlanCancelled:    return string.Format("{0} - {1}", flags.HasFlag(AlarmDetailLogFlags.Completed) ? Properties.Resources.AlarmDetails_ActionPlanCompleted : Properties.Resources.AlarmDetails_ActionPlanNotCompleted, comment);
                // The previous state is the inverse of the stored execution status.
                case AlarmDetailLogType.ActionPlanExecuted:     return flags.HasFlag(AlarmDetailLogFlags.Completed) ? Properties.Resources.AlarmDetails_ActionPlanNotExecuted : Properties.Resources.AlarmDetails_ActionPlanExecuted;
                default: return GetAlarmDetailOperationText(type, flags);
            }
        }

        private string GetNewText(AlarmDetailLogType type, AlarmDetailLogFlags flags, string comment)
        {
            switch (type)
            {
                case AlarmDetailLogType.AlarmState:
                case AlarmDetailLogType.TakeOver:
                case AlarmDetailLogType.Acknowledge:
                case AlarmDetailLogType.DeAcknowledge:
                case AlarmDetailLogType.Restore:
                case AlarmDetailLogType.Close:
                    // These types store the flags after the change, so the new state is those
                    // flags as they are.
                    return GetAlarmDetailFlagsText(flags);
                case AlarmDetailLogType.ActionPlanStarted:
                case AlarmDetailLogType.ActionPlanCancelled:
                    return string.Format("{0} - {1}", flags.HasFlag(AlarmDetailLogFlags.Completed) ? Properties.Resources.AlarmDetails_ActionPlanCompleted : Properties.Resources.AlarmDetails_ActionPlanNotCompleted, comment);
                case AlarmDetailLogType.ActionPlanExecuted:     return flags.HasFlag(AlarmDetailLogFlags.Completed) ? Properties.Resources.AlarmDetails_ActionPlanExecuted : Properties.Resources.AlarmDetails_ActionPlanNotExecuted;
                default: return GetAlarmDetailOperationText(type, flags);
            }
        }

        /// <summary>
        /// Gets a user reading string representing <paramref name="type"/>.
        /// </summary>
        /// <param name="type">The alarm detail type to get a formatted text for.</param>
        /// <param name="flags">The detail flags to get the text for.</param>
        /// <returns>The read-able string representing <paramref name="type"/>.</returns>
        public static string GetAlarmDetailOperationText(AlarmDetailLogType type, AlarmDetailLogFlags flags)
        {
            // Unknown types give an empty string, so a new enum member shows blank text until it
            // is added here.
            return type switch
            {
                AlarmDetailLogType.AlarmState => flags.HasFlag(AlarmDetailLogFlags.Active) ? Properties.Resources.AlarmDetails_AlarmActivated : Properties.Resources.AlarmDetails_AlarmDeactivated,
                AlarmDetailLogType.TakeOver => Properties.Resources.AlarmDetails_TakeOver,
                AlarmDetailLogType.Acknowledge => Properties.Resources.AlarmDetails_Acknowledge,
                AlarmDetailLogType.DeAcknowledge => Properties.Resources.AlarmDetails_DeAcknowledge,
                AlarmDetailLogType.Restore => Properties.Resources.AlarmDetails_Restore,
                AlarmDetailLogType.Close => Properties.Resources.AlarmDetails_Close,
                AlarmDetailLogType.ActionPlanStarted or
                AlarmDetailLogType.ActionPlanCancelled => flags.HasFlag(AlarmDetailLogFlags.Completed) ? Properties.Resources.AlarmDetails_ActionPlanCompleted : Properties.Resources.AlarmDetails_ActionPlanNotCompleted,
                AlarmDetailLogType.ActionPlanExecuted => flags.HasFlag(AlarmDetailLogFlags.Completed) ? Properties.Resources.AlarmDetails_ActionPlanExecuted : Properties.Resources.AlarmDetails_ActionPlanNotExecuted,
                _ => string.Empty,
            };
        }

        /// <summary>
        /// Gets a user reading string representing <paramref name="flags"/>.
        /// </summary>
        /// <param name="flags">The detail flags to get the text for.</param>
        /// <returns>The read-able string representing <paramref name="flags"/>.</returns>
        public static string GetAlarmDetailFlagsText(AlarmDetailLogFlags flags)
        {
            // The order of these checks sets the priority of the states: action plan first, then
            // closed, then closable, then acknowledged or new.
            if (flags.HasFlag(AlarmDetailLogFlags.Completed))
            {
                // The only possible flag along side is 'AlarmState'.
                return Properties.Resources.AlarmDetails_ActionPlanCompleted;
            }

            if (flags.HasFlag(AlarmDetailLogFlags.Closed))
            {
                // Just display closed, it shouldn't be displayed with other states.
                return Properties.Resources.AlarmUserState_Closed;
            }

            if (flags.HasFlag(AlarmDetailLogFlags.Restored))
            {
                return Properties.Resources.AlarmUserState_Closable;
            }

            if (flags.HasFlag(AlarmDetailLogFlags.Acked) && flags.HasFlag(AlarmDetailLogFlags.Active)) { return $"{Properties.Resources.AlarmUserState_Acknowledged}, {Properties.Resources.AlarmDetails_AlarmActive}"; }
            // Acknowledged without an active alarm is shown as resettable, not as acknowledged.
            if (flags.HasFlag(AlarmDetailLogFlags.Acked)) { return Properties.Resources.AlarmUserState_Resettable; }
            if (flags.HasFlag(AlarmDetailLogFlags.Active)) { return $"{Properties.Resources.AlarmUserState_New}, {Properties.Resources.AlarmDetails_AlarmActive}"; }

            // No flags means a new alarm that is not active.
            return $"{Properties.Resources.AlarmUserState_New}, {Properties.Resources.AlarmDetails_AlarmInactive}";
        }

        /// <summary>
        /// Gets a user reading string representing <paramref name="type"/>.
        /// </summary>
        /// <param name="type">The method call type to get a formatted text for.</param>
        /// <returns>The read-able string representing <paramref name="type"/>.</returns>
        public static string GetMethodCallLogText(MethodCallLogType type)
        {
            // Unknown call types give an empty string, so the action name reads ": name".
            return type switch
            {
                MethodCallLogType.Command => Properties.Resources.MethodCallLogType_Command,
                MethodCallLogType.ManualAction => Properties.Resources.MethodCallLogType_ManualAction,
                MethodCallLogType.QuickCommand => Properties.Resources.MethodCallLogType_QuickCommand,
                MethodCallLogType.KeyShortcut => Properties.Resources.MethodCallLogType_KeyShortcut,
                MethodCallLogType.AutoAction => Properties.Resources.MethodCallLogType_AutoAction,
                _ => string.Empty,
            };
        }
    }
}
