/*
 * Holds one database server record as a serializable entity. It carries connection strings for a
 * main and a log database, backup and archive schedules with their paths, day counts and times,
 * several flags, and a link to a Node. Each property reads its backing field and writes through
 * the base class's SetProperty, passing its own name. Refresh merges a freshly loaded copy into
 * this instance; when asked for auto-sync only, it touches just CreateVersion, Pk and Version.
 * Node_fk and Node share a key field and a cached reference, and three collections list the
 * DbVersion, Subscriber_DbSnapshot and Subscriber_DbState rows whose DatabaseServer_fk selects
 * them.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// Under DataContract serialization only members marked DataMember are written, so the Node
    /// reference travels only as its Node_fk key and the three collections not at all.
    /// </summary>
    [DataContract]
	public class DatabaseServer : WelnetecEntity, Solrovia.Unison.Abstractions.Interfaces.IDatabaseServer
	{

		#region Field
        /// <summary>
        /// Each field backs one public property. Apart from _node_fk, which goes through the
        /// foreign-key helpers, reads return the field and writes pass through SetProperty.
        /// </summary>
        int _archiveDays;
         string _archivePath = string.Empty;
        DateTime _archiveTime;
        bool _autoArchive;
        bool _autoLogBackup;
        bool _autoMainBackup;
        long _createVersion;
        int _databaseId;
        bool _isDefault;
        bool _isDeleted;
        int _liveLogDays;
        int _logBackupDays;
         string _logBackupPath = string.Empty;
        DateTime _logBackupTime;
        /// <summary>
        /// _logConnectionString and _mainConnectionString have no initializer, so they are null on
        /// a new instance, while the three path strings start as empty strings.
        /// </summary>
        string _logConnectionString;
        int _mainBackupDays;
         string _mainBackupPath = string.Empty;
        DateTime _mainBackupTime;
        string _mainConnectionString;
        bool _mountNewArchives;
        int _moveLogsMinutes;
        int _node_fk;
        int _pk;
        long _version;
		#endregion
		#region Private Properties
        /// <summary>
        /// Cached Node object paired with _node_fk; both the Node_fk and Node accessors hand this
        /// field and the key field to the base helpers together.
        /// </summary>
        Node _nodeRef;
        #endregion
		#region Constructor
		public DatabaseServer() {}
		#endregion

        protected override int EntityId
        {
            get { return _pk;}
            // Assigning through Pk rather than _pk keeps SetProperty in the path, with "Pk" as the
            // reported name.
            set { Pk = value; }
        }

        /// <summary>
        /// Both arguments are cast straight to DatabaseServer, so another entity type throws
        /// InvalidCastException. For every property, the current value and the original's value are
        /// passed to NeoLinq.NeoCompare.Compare, and only when that returns true is the fresh value
        /// assigned, through the public or private setter so SetProperty or SetForeignKey still
        /// runs.
        /// </summary>
        protected override void Refresh(NeoLinq.IContextEntity originalEntity, NeoLinq.IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
            // Get the properties of the original entity
			var original = (DatabaseServer) originalEntity;

            // Get the properties of the fresh entity
            var fresh = (DatabaseServer)freshEntity;

			// Example: with bAutoSyncOnly true the guard fails at once, so ArchiveDays keeps its
			// current value whatever fresh holds; with it false, fresh.ArchiveDays is copied only
			// if Compare(ArchiveDays, original.ArchiveDays) returns true.
			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(ArchiveDays,  original.ArchiveDays))
                ArchiveDays = fresh.ArchiveDays;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(ArchivePath,  original.ArchivePath))
                ArchivePath = fresh.ArchivePath;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(ArchiveTime,  original.ArchiveTime))
                ArchiveTime = fresh.ArchiveTime;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(AutoArchive,  original.AutoArchive))
                AutoArchive = fresh.AutoArchive;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(AutoLogBackup,  original.AutoLogBackup))
                AutoLogBackup = fresh.AutoLogBackup;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(AutoMainBackup,  original.AutoMainBackup))
                AutoMainBackup = fresh.AutoMainBackup;

			// CreateVersion, Pk and Version are the only properties here without the bAutoSyncOnly
			// guard, so they are the ones still refreshed on an auto-sync-only pass.
			if (NeoLinq.NeoCompare.Compare(CreateVersion,  original.CreateVersion))
                CreateVersion = fresh.CreateVersion;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(DatabaseId,  original.DatabaseId))
                DatabaseId = fresh.DatabaseId;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(IsDefault,  original.IsDefault))
                IsDefault = fresh.IsDefault;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(IsDeleted,  original.IsDeleted))
                IsDeleted = fresh.IsDeleted;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(LiveLogDays,  original.LiveLogDays))
                LiveLogDays = fresh.LiveLogDays;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(LogBackupDays,  original.LogBackupDays))
                LogBackupDays = fresh.LogBackupDays;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(LogBackupPath,  original.LogBackupPath))
                LogBackupPath = fresh.LogBackupPath;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(LogBackupTime,  original.LogBackupTime))
                LogBackupTime = fresh.LogBackupTime;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(LogConnectionString,  original.LogConnectionString))
                LogConnectionString = fresh.LogConnectionString;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(MainBackupDays,  original.MainBackupDays))
                MainBackupDays = fresh.MainBackupDays;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(MainBackupPath,  original.MainBackupPath))
                MainBackupPath = fresh.MainBackupPath;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(MainBackupTime,  original.MainBackupTime))
                MainBackupTime = fresh.MainBackupTime;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(MainConnectionString,  original.MainConnectionString))
                MainConnectionString = fresh.MainConnectionString;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(MountNewArchives,  original.MountNewArchives))
                MountNewArchives = fresh.MountNewArchives;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(MoveLogsMinutes,  original.MoveLogsMinutes))
                MoveLogsMinutes = fresh.MoveLogsMinutes;

			// Assigning through the Node_fk setter routes the new key to SetForeignKey along with
			// _nodeRef, rather than changing the key field alone.
			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(Node_fk,  original.Node_fk))
                Node_fk = fresh.Node_fk;

            // Compare the Primary Key and update if needed)
			if (NeoLinq.NeoCompare.Compare(Pk,  original.Pk))
                Pk = fresh.Pk;

			if (NeoLinq.NeoCompare.Compare(Version,  original.Version))
                Version = fresh.Version;
		}

		#region Public Properties
		
        [DataMember]
        public int ArchiveDays
        {
            get { return _archiveDays; }
            set
            {
                // The property name is passed as a string literal, so renaming ArchiveDays means
                // editing this argument too; every setter below follows the same pattern.
                SetProperty(ref _archiveDays, value, "ArchiveDays");
            }
        }

        [DataMember]
        public string ArchivePath
        {
            get { return _archivePath; }
            set
            {
                SetProperty(ref _archivePath, value, "ArchivePath");
            }
        }

        [DataMember]
        public DateTime ArchiveTime
        {
            get { return _archiveTime; }
            set
            {
                SetProperty(ref _archiveTime, value, "ArchiveTime");
            }
        }

        [DataMember]
        public bool AutoArchive
        {
            get { return _autoArchive; }
            set
            {
                SetProperty(ref _autoArchive, value, "AutoArchive");
            }
        }

        [DataMember]
        public bool AutoLogBackup
        {
            get { return _autoLogBackup; }
            set
            {
                SetProperty(ref _autoLogBackup, value, "AutoLogBackup");
            }
        }

        [DataMember]
        public bool AutoMainBackup
        {
            get { return _autoMainBackup; }
            set
            {
                SetProperty(ref _autoMainBackup, value, "AutoMainBackup");
            }
        }

        [DataMember]
        public long CreateVersion
        {
            get { return _createVersion; }
            // The setter is private, so outside code cannot change CreateVersion; within this
            // class only Refresh assigns it.
            private set
            {
                SetProperty(ref _createVersion, value, "CreateVersion");
            }
        }

        [DataMember]
        public int DatabaseId
        {
            get { return _databaseId; }
            set
            {
                SetProperty(ref _databaseId, value, "DatabaseId");
            }
        }

        [DataMember]
        public bool IsDefault
        {
            get { return _isDefault; }
            set
            {
                SetProperty(ref _isDefault, value, "IsDefault");
            }
        }

        [DataMember]
        public bool IsDeleted
        {
            get { return _isDeleted; }
            // IsDeleted is also privately set, and Refresh copies it only on a full refresh, never
            // on an auto-sync-only one.
            private set
            {
                SetProperty(ref _isDeleted, value, "IsDeleted");
            }
        }

        [DataMember]
        public int LiveLogDays
        {
            get { return _liveLogDays; }
            set
            {
                SetProperty(ref _liveLogDays, value, "LiveLogDays");
            }
        }

        [DataMember]
        public int LogBackupDays
        {
            get { return _logBackupDays; }
            set
            {
                SetProperty(ref _logBackupDays, value, "LogBackupDays");
            }
        }

        [DataMember]
        public string LogBackupPath
        {
            get { return _logBackupPath; }
            set
            {
                SetProperty(ref _logBackupPath, value, "LogBackupPath");
            }
        }

        [DataMember]
        public DateTime LogBackupTime
        {
            get { return _logBackupTime; }
            set
            {
                SetProperty(ref _logBackupTime, value, "LogBackupTime");
            }
        }

        [DataMember]
        public string LogConnectionString
        {
            get { return _logConnectionString; }
            set
            {
                SetProperty(ref _logConnectionString, value, "LogConnectionString");
            }
        }

        [DataMember]
        public int MainBackupDays
        {
            get { return _mainBackupDays; }
            set
            {
                SetProperty(ref _mainBackupDays, value, "MainBackupDays");
            }
        }

        [DataMember]
        public string MainBackupPath
        {
            get { return _mainBackupPath; }
            set
            {
                SetProperty(ref _mainBackupPath, value, "MainBackupPath");
            }
        }

        [DataMember]
        public DateTime MainBackupTime
        {
            get { return _mainBackupTime; }
            set
            {
                SetProperty(ref _mainBackupTime, value, "MainBackupTime");
            }
        }

        [DataMember]
        public string MainConnectionString
        {
            get { return _mainConnectionString; }
            set
            {
                SetProperty(ref _mainConnectionString, value, "MainConnectionString");
            }
        }

        [DataMember]
        public bool MountNewArchives
        {
            get { return _mountNewArchives; }
            set
            {
                SetProperty(ref _mountNewArchives, value, "MountNewArchives");
            }
        }

        [DataMember]
        public int MoveLogsMinutes
        {
            get { return _moveLogsMinutes; }
            set
            {
                SetProperty(ref _moveLogsMinutes, value, "MoveLogsMinutes");
            }
        }

        [DataMember]
        public int Node_fk
        {
            // The key is not returned from _node_fk directly; GetForeignKey receives both the
            // stored key and the cached _nodeRef.
            get { return GetForeignKey(ref _node_fk,  _nodeRef); }
            set
            {
                SetForeignKey(ref _node_fk, value, ref _nodeRef, "Node_fk");
            }
        }

        [DataMember]
        public int Pk
        {
            get { return _pk; }
            // Pk can only change inside this class, through the EntityId setter or Refresh.
            private set
            {
                SetProperty(ref _pk, value, "Pk");
            }
        }

        [DataMember]
        public long Version
        {
            get { return _version; }
            private set
            {
                SetProperty(ref _version, value, "Version");
            }
        }


        /// <summary>
        /// Node has no DataMember attribute, so it is not serialized; GetReference and SetReference
        /// work on the same _nodeRef and _node_fk pair that Node_fk uses.
        /// </summary>
        public Node Node
        {
            get { return GetReference(ref _nodeRef,  _node_fk); }
            set
            {
                SetReference(ref _nodeRef, value, ref _node_fk, "Node");
            }
        }


        /// <summary>
        /// These collections are excluded from serialization, and each access calls GetCollection
        /// with a key selector on the child type.
        /// </summary>
        [IgnoreDataMember]
        public NeoLinq.NeoEntityCollection<DbVersion> DbVersions
        {
            // Selects DbVersion entities by their DatabaseServer_fk, the same key DbVersion
            // exposes for its DatabaseServer reference.
            get { return GetCollection<DbVersion>(o => o.DatabaseServer_fk);}
        }

        [IgnoreDataMember]
        public NeoLinq.NeoEntityCollection<Subscriber_DbSnapshot> Subscriber_DbSnapshots
        {
            // Subscriber_DbSnapshot and Subscriber_DbState rows are likewise chosen by their own
            // DatabaseServer_fk values.
            get { return GetCollection<Subscriber_DbSnapshot>(o => o.DatabaseServer_fk);}
        }

        [IgnoreDataMember]
        public NeoLinq.NeoEntityCollection<Subscriber_DbState> Subscriber_DbStates
        {
            get { return GetCollection<Subscriber_DbState>(o => o.DatabaseServer_fk);}
        }

        #endregion
    }
}
