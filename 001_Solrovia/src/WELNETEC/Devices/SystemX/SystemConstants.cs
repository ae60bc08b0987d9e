/*
 * Holds key strings as const values. LastDateTouch, LastUserObjectsActioned and LastDeleteUsers
 * use nameof, so renaming them changes the key text. The others are literals, e.g. LastMainBackup
 * holds "LastMainBackupDate".
 */
namespace WELNETEC.Devices.SystemX
{
    public static class SystemConstants
    {
        public const string LastDateTouch = nameof(LastDateTouch);
        public const string LastMainBackup = "LastMainBackupDate";
        public const string LastLogBackup = "LastLogBackupDate";
        public const string LastArchiving = "LastArchivingDate";
        public const string SDSCertificate = "SDSCertificate";
        public const string LastUserObjectsActioned = nameof(LastUserObjectsActioned);
        public const string LastDeleteUsers = nameof(LastDeleteUsers);
    }
}
