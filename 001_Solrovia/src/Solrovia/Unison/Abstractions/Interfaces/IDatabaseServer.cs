/*
 * Database server settings. The main and log databases each have a connection string, a backup
 * path, days, a time and an auto-backup switch. Archives have a path, days, a time, an auto switch
 * and a mount option, and IsDefault marks the default server.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using System;

    public interface IDatabaseServer : IDatastoreEntity
    {
        int DatabaseId { get; set; }
        string MainConnectionString { get; set; }
        string MainBackupPath { get; set; }
        int MainBackupDays { get; set; }
        DateTime MainBackupTime { get; set; }
        int LiveLogDays { get; set; }
        bool AutoMainBackup { get; set; }
        int MoveLogsMinutes { get; set; }
        /// <summary>
        /// The log database settings mirror the main ones and are set separately.
        /// </summary>
        string LogConnectionString { get; set; }
        string LogBackupPath { get; set; }
        int LogBackupDays { get; set; }
        DateTime LogBackupTime { get; set; }
        bool AutoLogBackup { get; set; }
        string ArchivePath { get; set; }
        int ArchiveDays { get; set; }
        DateTime ArchiveTime { get; set; }
        bool AutoArchive { get; set; }
        bool MountNewArchives { get; set; }
        bool IsDefault { get; set; }
    }
}
