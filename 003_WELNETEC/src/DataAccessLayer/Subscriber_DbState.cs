/*
 * Change-tracked entity recording the state of one subscriber on one database server: the
 * subscriber and server keys, a last version, a soft-delete flag, and create and row versions. The
 * base-class helpers handle the keys and the cached Subscriber and DatabaseServer references as
 * pairs. Refresh merges a fresh copy into this instance, and an original snapshot decides each
 * field.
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
    public class Subscriber_DbState : WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, IContextEntity, IDatabaseEntity, IDatastoreEntity, ISubscriber_DbState
    {
        private long _createVersion;
        private int _databaseServer_fk;
        private bool _isDeleted;
        private long _lastVersion;
        private int _pk;
        private int _subscriber_fk;
        private long _version;
        private DatabaseServer _databaseServerRef;
        private Subscriber _subscriberRef;

        /// <summary>
        /// The getter reads the raw _pk, and the setter goes through the private Pk setter so that
        /// the change uses SetProperty.
        /// </summary>
        protected override int EntityId
        {
            get { return _pk; }
            set { Pk = value; }
        }

        /// <summary>
        /// Both arguments must be Subscriber_DbState instances or the casts throw. Each field is
        /// overwritten only when NeoCompare.Compare(current, original) returns true.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            Subscriber_DbState originalSubscriber_DbState = (Subscriber_DbState) originalEntity;
            Subscriber_DbState freshSubscriber_DbState = (Subscriber_DbState) freshEntity;

            // CreateVersion, Pk and Version are the only fields checked regardless of
            // bAutoSyncOnly. Every other field is refreshed only in a full refresh.
            if (NeoCompare.Compare(this.CreateVersion, originalSubscriber_DbState.CreateVersion))
                this.CreateVersion = freshSubscriber_DbState.CreateVersion;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.DatabaseServer_fk, originalSubscriber_DbState.DatabaseServer_fk))
                this.DatabaseServer_fk = freshSubscriber_DbState.DatabaseServer_fk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.IsDeleted, originalSubscriber_DbState.IsDeleted))
                this.IsDeleted = freshSubscriber_DbState.IsDeleted;
            // LastVersion is guarded, so under bAutoSyncOnly a newer value on the fresh copy is
            // not taken even when the current value still matches the original.
            if (!bAutoSyncOnly && NeoCompare.Compare(this.LastVersion, originalSubscriber_DbState.LastVersion))
                this.LastVersion = freshSubscriber_DbState.LastVersion;
            if (NeoCompare.Compare(this.Pk, originalSubscriber_DbState.Pk))
                this.Pk = freshSubscriber_DbState.Pk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Subscriber_fk, originalSubscriber_DbState.Subscriber_fk))
                this.Subscriber_fk = freshSubscriber_DbState.Subscriber_fk;
            if (NeoCompare.Compare(this.Version, originalSubscriber_DbState.Version))
                this.Version = freshSubscriber_DbState.Version;
        }

        /// <summary>
        /// Private setter: within this class only Refresh and deserialization set the create
        /// version.
        /// </summary>
        [DataMember]
        public long CreateVersion
        {
            get { return _createVersion; }
            private set { SetProperty(ref _createVersion, value); }
        }

        /// <summary>
        /// Required key stored as int, so it reads zero rather than null before it is set. The
        /// getter also gives GetForeignKey the cached DatabaseServer.
        /// </summary>
        [DataMember]
        public int DatabaseServer_fk
        {
            get { return GetForeignKey(ref _databaseServer_fk, _databaseServerRef); }
            set { SetForeignKey(ref _databaseServer_fk, value, ref _databaseServerRef); }
        }

        /// <summary>
        /// The setter is private, so outside code cannot flip the soft-delete flag through this
        /// property. In this class only Refresh and deserialization change it.
        /// </summary>
        [DataMember]
        public bool IsDeleted
        {
            get { return _isDeleted; }
            private set { SetProperty(ref _isDeleted, value); }
        }

        /// <summary>
        /// Unlike CreateVersion and Version, this version field has a public setter.
        /// </summary>
        [DataMember]
        public long LastVersion
        {
            get { return _lastVersion; }
            set { SetProperty(ref _lastVersion, value); }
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

        [DataMember]
        public long Version
        {
            get { return _version; }
            private set { SetProperty(ref _version, value); }
        }


        /// <summary>
        /// GetReference resolves the server from the cached object and the key, and SetReference is
        /// given the key by ref, so the navigation property and DatabaseServer_fk share one pair of
        /// fields.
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
