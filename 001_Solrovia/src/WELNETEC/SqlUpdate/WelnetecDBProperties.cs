/*
 * Holds database property key strings as const values. Most literals carry a Welnetec prefix.
 * InstanceId through ClientAuthMode use nameof, so they equal their member names and renaming one
 * changes its key text.
 */
namespace WELNETEC.SqlUpdate
{
    public static class WelnetecDBProperties
    {
        /// <summary>either Access, SQL (Express or Standard) or Azure</summary>
        public const string DBType = "WelnetecDBType";
        public const string DBVersion = "WelnetecDBVersion";
        public const string SysVersion = "WelnetecSysVersion";
        public const string CreateDate = "WelnetecDBCreateDate";
        public const string LastBackupDate = "WelnetecDBBackupDate";
        public const string LastArchivingDate = "WelnetecDBArchiveDate";
        /// <summary>
        /// DatabaseId is a literal equal to its own name, without the prefix.
        /// </summary>
        public const string DatabaseId = "DatabaseId";
        public const string InstanceId = nameof(InstanceId);
        public const string InstanceDate = nameof(InstanceDate);
        public const string RestoreSourceId = nameof(RestoreSourceId);
        public const string RestoreSourceVersion = nameof(RestoreSourceVersion);
        public const string MaintenanceMode = nameof(MaintenanceMode);
        public const string BackupVersion = nameof(BackupVersion);
        public const string ClientAuthMode = nameof(ClientAuthMode);
    }
}
