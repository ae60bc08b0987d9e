/*
 * Change-tracked entity that links a subscriber to a database server and records a sync version
 * alongside its own row version. Each relation is stored as a required int key plus a cached
 * object reference, and the base-class foreign-key and reference helpers handle the two together.
 * Refresh merges a fresh copy into this instance, and an original snapshot decides which fields
 * are replaced. The row has no CreateVersion or IsDeleted field.
 */
using Microsoft.Extensions.Logging;
using System;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Runtime.Serialization;
using NeoLinq;
using Solrovia.Unison.Common;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
    [DataContract]
    public class Subscriber_DbSnapshot : WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, IContextEntity, IDatabaseEntity, ISubscriber_DbSnapshot
    {
        private int _databaseServer_fk;
        private int _pk;
        private int _subscriber_fk;
        private long _syncVersion;
        private long _version;
        private DatabaseServer _databaseServerRef;
        private Subscriber _subscriberRef;

        /// <summary>
        /// The getter reads _pk directly, while the setter routes through the private Pk setter and
        /// its SetProperty call.
        /// </summary>
        protected override int EntityId
        {
            get { return _pk; }
            set { Pk = value; }
        }

        /// <summary>
        /// Any other entity type makes the casts throw InvalidCastException. A field takes the
        /// fresh value only when NeoCompare.Compare of its current and original values returns
        /// true. With bAutoSyncOnly set, only Pk and Version are considered, so SyncVersion and
        /// both keys keep their current values.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            Subscriber_DbSnapshot originalSubscriber_DbSnapshot = (Subscriber_DbSnapshot) originalEntity;
            Subscriber_DbSnapshot freshSubscriber_DbSnapshot = (Subscriber_DbSnapshot) freshEntity;

            if (!bAutoSyncOnly && NeoCompare.Compare(this.DatabaseServer_fk, originalSubscriber_DbSnapshot.DatabaseServer_fk))
                this.DatabaseServer_fk = freshSubscriber_DbSnapshot.DatabaseServer_fk;
            if (NeoCompare.Compare(this.Pk, originalSubscriber_DbSnapshot.Pk))
                this.Pk = freshSubscriber_DbSnapshot.Pk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Subscriber_fk, originalSubscriber_DbSnapshot.Subscriber_fk))
                this.Subscriber_fk = freshSubscriber_DbSnapshot.Subscriber_fk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.SyncVersion, originalSubscriber_DbSnapshot.SyncVersion))
                this.SyncVersion = freshSubscriber_DbSnapshot.SyncVersion;
            if (NeoCompare.Compare(this.Version, originalSubscriber_DbSnapshot.Version))
                this.Version = freshSubscriber_DbSnapshot.Version;
        }

        [DataMember]
        public int DatabaseServer_fk
        {
            // The getter passes the key field by ref and the cached DatabaseServer by value to
            // GetForeignKey. The setter passes both fields by ref, so assigning a key also affects
            // the paired reference.
            get { return GetForeignKey(ref _databaseServer_fk, _databaseServerRef); }
            set { SetForeignKey(ref _databaseServer_fk, value, ref _databaseServerRef); }
        }

        [DataMember]
        public int Pk
        {
            get { return _pk; }
            private set { SetProperty(ref _pk, value); }
        }

        [DataMember]
        public int Subscriber_fk
        {
            get { return GetForeignKey(ref _subscriber_fk, _subscriberRef); }
            set { SetForeignKey(ref _subscriber_fk, value, ref _subscriberRef); }
        }

        /// <summary>
        /// Unlike Pk and Version, this version has a public setter, so callers can change it
        /// directly. Auto-sync refresh skips it.
        /// </summary>
        [DataMember]
        public long SyncVersion
        {
            get { return _syncVersion; }
            set { SetProperty(ref _syncVersion, value); }
        }
        
        [DataMember]
        public long Version
        {
            get { return _version; }
            private set { SetProperty(ref _version, value); }
        }


        /// <summary>
        /// Navigation properties mirror the key pairs. GetReference resolves from the cached object
        /// and the key, and SetReference receives the key by ref, so assigning a DatabaseServer or
        /// Subscriber passes through the same pair of fields.
        /// </summary>
        public DatabaseServer DatabaseServer
        {
            get { return GetReference(ref _databaseServerRef, _databaseServer_fk); }
            set { SetReference(ref _databaseServerRef, value, ref _databaseServer_fk); }
        }

        public Subscriber Subscriber
        {
            get { return GetReference(ref _subscriberRef, _subscriber_fk); }
            set { SetReference(ref _subscriberRef, value, ref _subscriber_fk); }
        }

    }
}
