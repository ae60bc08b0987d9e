using Solrovia.Unison.Model.TableTracker;

namespace Solrovia.Unison.Driver
{
    /// <summary>
    /// Collection of constants used by the Unison Sys Driver.
    /// </summary>
    public static class DriverConstants
    {
        /// <summary>
        /// Version number used to track changes for card profile.
        /// </summary>
        public const string CardProfileVersionName = "CardProfileChangeHandler";

        /// <summary>
        /// Version number used to track changes for access control.
        /// </summary>
        public const string AccessControlVersionName = "AccessControlChangeHandler";

        /// <summary>
        /// Version number used to track changes for schedules.
        /// </summary>
        public const string ScheduleVersionName = "ScheduleChangeHandler";

        /// <summary>
        /// Version number used to track changes for calendars.
        /// </summary>
        public const string CalendarVersionName = "CalendarChangeHandler";

        /// <summary>
        /// Version number used to track changes for macros.
        /// </summary>
        public const string MacroVersionName = "MacroChangeHandler";

        /// <summary>
        /// Version number used to track changes for nodes.
        /// </summary>
        public const string NodeVersionName = "NodeChangeHandler";

        /// <summary>
        /// Version number used to track changes for alarms.
        /// </summary>
        public const string AlarmVersionName = "AlarmChangeHandler";

        /// <summary>
        /// Table names grouped together as the access control set; adding a table here puts it in
        /// that group wherever the array is read.
        /// </summary>
        internal static readonly string[] AccessControlTables =
        {
            TableNames.AccessGroupMember, TableNames.AccessGroupUser, TableNames.User,
            TableNames.UserBitmap, TableNames.UserData, TableNames.Card, TableNames.AccessGroup
        };
    }
}
