/*
 * Holds a row linked to a database server, carrying a sync version number, a source date and a
 * foreign key to the owning DatabaseServer. The link is stored both as DatabaseServer_fk and as a
 * cached DatabaseServer reference, and the two accessors pass both fields to the base-class
 * foreign-key and reference helpers. Refresh pulls values from a freshly loaded copy where
 * NeoCompare.Compare of the current and original values returns true, limited to CreateVersion, Pk
 * and Version when bAutoSyncOnly is set. DatabaseServer.DbVersions collects these rows through
 * DatabaseServer_fk.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace WELNETEC.DataAccessLayer
{
    [DataContract]
	public class DbVersion : WelnetecEntity, Solrovia.Unison.Abstractions.Interfaces.IDbVersion
	{

		#region Field
        long _createVersion;
        int _databaseServer_fk;
        bool _isDeleted;
        int _pk;
        DateTime _sourceDate;
        long _syncVersion;
        long _version;
		#endregion
		#region Private Properties
        /// <summary>
        /// Cached DatabaseServer object kept alongside _databaseServer_fk by the helper calls
        /// below.
        /// </summary>
        DatabaseServer _databaseServerRef;
        #endregion
		#region Constructor
		public DbVersion() {}
		#endregion

        protected override int EntityId
        {
            get { return _pk;}
            set { Pk = value; }
        }

        protected override void Refresh(NeoLinq.IContextEntity originalEntity, NeoLinq.IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
            // Get the properties of the original entity
			var original = (DbVersion) originalEntity;

            // Get the properties of the fresh entity
            var fresh = (DbVersion)freshEntity;

			if (NeoLinq.NeoCompare.Compare(CreateVersion,  original.CreateVersion))
                CreateVersion = fresh.CreateVersion;

			// On a full refresh the key goes through its setter, so SetForeignKey also sees the
			// cached reference.
			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(DatabaseServer_fk,  original.DatabaseServer_fk))
                DatabaseServer_fk = fresh.DatabaseServer_fk;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(IsDeleted,  original.IsDeleted))
                IsDeleted = fresh.IsDeleted;

            // Compare the Primary Key and update if needed)
			if (NeoLinq.NeoCompare.Compare(Pk,  original.Pk))
                Pk = fresh.Pk;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(SourceDate,  original.SourceDate))
                SourceDate = fresh.SourceDate;

			// SyncVersion has a public setter and is refreshed only on a full pass, unlike Version
			// and CreateVersion, which are privately set and refreshed on every pass.
			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(SyncVersion,  original.SyncVersion))
                SyncVersion = fresh.SyncVersion;

			if (NeoLinq.NeoCompare.Compare(Version,  original.Version))
                Version = fresh.Version;
		}

		#region Public Properties
		
        [DataMember]
        public long CreateVersion
        {
            get { return _createVersion; }
            private set
            {
                SetProperty(ref _createVersion, value, "CreateVersion");
            }
        }

        [DataMember]
        public int DatabaseServer_fk
        {
            // GetForeignKey gets both the stored key and the cached reference rather than the key
            // alone.
            get { return GetForeignKey(ref _databaseServer_fk,  _databaseServerRef); }
            set
            {
                SetForeignKey(ref _databaseServer_fk, value, ref _databaseServerRef, "DatabaseServer_fk");
            }
        }

        [DataMember]
        public bool IsDeleted
        {
            get { return _isDeleted; }
            private set
            {
                SetProperty(ref _isDeleted, value, "IsDeleted");
            }
        }

        [DataMember]
        public int Pk
        {
            get { return _pk; }
            private set
            {
                SetProperty(ref _pk, value, "Pk");
            }
        }

        [DataMember]
        public DateTime SourceDate
        {
            get { return _sourceDate; }
            set
            {
                SetProperty(ref _sourceDate, value, "SourceDate");
            }
        }

        [DataMember]
        public long SyncVersion
        {
            get { return _syncVersion; }
            set
            {
                SetProperty(ref _syncVersion, value, "SyncVersion");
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
        /// Not marked DataMember, so only DatabaseServer_fk crosses serialization; reads and writes
        /// go through GetReference and SetReference on the same field pair.
        /// </summary>
        public DatabaseServer DatabaseServer
        {
            get { return GetReference(ref _databaseServerRef,  _databaseServer_fk); }
            set
            {
                SetReference(ref _databaseServerRef, value, ref _databaseServer_fk, "DatabaseServer");
            }
        }


        #endregion
    }
}
