/*
 * Holds string constants for database kinds and messages, plus one helper that builds a backup
 * description.
 */
namespace WELNETEC.SqlUpdate
{
    public static class WelnetecDBTypes
    {
        public const string Main = "Main";
        public const string Log = "Log";
        public const string Archive = "Archive";
        public const string MainBackup = "Unison:Main";
        public const string LogBackup = "Unison:Log";

        public static string MakeBackupDesc(string unisonVersion, int revision)
        {
            // For "v" and 12 this yields "v #REV:12#", with the revision placed between hash marks
            // after the version text.
            return string.Format("{0} #REV:{1}#", unisonVersion, revision);
        }
    }

    public static class WelnetecSqlConstants
    {
        /// <summary>
        /// Format pattern with two placeholders, {0} and {1}, which must be filled by
        /// string.Format.
        /// </summary>
        public const string ErrorIsDeleted = "AbortSave_IsDeleted_Conflict For {0} On {1}";
        public static string MaskedPassword => "**********";
    }
}
