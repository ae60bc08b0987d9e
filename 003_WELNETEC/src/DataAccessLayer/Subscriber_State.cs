/*
 * Holds a status row for one subscriber: application and host name, last ping time and last
 * version. It is linked to exactly one Subscriber through a non-nullable key. Unlike Subscriber,
 * most setters are public, so callers update these columns directly. The link is kept as a key
 * field plus a cached reference and passed to the base helpers. IsDeleted and CreateVersion have
 * no backing fields, and Refresh merges a freshly loaded copy under the same rules as
 * Subscriber.Refresh.
 */
using System;
using Solrovia.Unison.Abstractions.Interfaces;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.ComponentModel;
using System.Data.Common;
using System.Linq.Expressions;
using NeoLinq;
using Solrovia.Unison.Abstractions.Enums;
using System.Runtime.Serialization;

namespace WELNETEC.DataAccessLayer
{
    [DataContract]
    public class Subscriber_State : WelnetecEntity, IContextEntity, INotifyPropertyChanging, INotifyPropertyChanged, Solrovia.Unison.Abstractions.Interfaces.IDatabaseEntity, Solrovia.Unison.Abstractions.Interfaces.IDatastoreEntity, Solrovia.Unison.Abstractions.Interfaces.ISubscriber_State
    {
        /// <summary>
        /// Reads are always false; this entity has no delete field of its own.
        /// </summary>
        public bool IsDeleted
        {
            get
            {
                return false;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Always 0, because there is no stored create version.
        /// </summary>
        public long CreateVersion
        {
            get
            {
                return 0;
            }
        }

        protected override int EntityId
        {
            get { return this.Pk; }
            set { this.Pk = value; }
        }

        /// <summary>
        /// Both casts require Subscriber_State instances. With bAutoSyncOnly set, only Pk and
        /// Version are taken from freshEntity. Otherwise each field is copied where
        /// NeoCompare.Compare of this value and the originalEntity value returns true.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            var oldInst = (Subscriber_State)originalEntity;
            var newInst = (Subscriber_State)freshEntity;

            if (!bAutoSyncOnly && NeoCompare.Compare(this.AppName, oldInst.AppName))
                this.AppName = newInst.AppName;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.HostName, oldInst.HostName))
                this.HostName = newInst.HostName;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.LastPing, oldInst.LastPing))
                this.LastPing = newInst.LastPing;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.LastVersion, oldInst.LastVersion))
                this.LastVersion = newInst.LastVersion;
            if (NeoCompare.Compare(this.Pk, oldInst.Pk))
                this.Pk = newInst.Pk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Subscriber_fk, oldInst.Subscriber_fk))
                this.Subscriber_fk = newInst.Subscriber_fk;
            if (NeoCompare.Compare(this.Version, oldInst.Version))
                this.Version = newInst.Version;
        }
        /// <summary>
        /// Both names start as string.Empty, so an instance whose names were never set reports
        /// empty strings rather than null.
        /// </summary>
        private string _appName = string.Empty;
        private string _hostName = string.Empty;
        /// <summary>
        /// Until they are set, _lastPing holds DateTime.MinValue and the integer fields hold 0.
        /// </summary>
        private DateTime _lastPing;

        private long _lastVersion;

        private int _pk;

        private int _subscriber_fk;

        private long _version;

        private Subscriber _subscriberRef;

        [DataMember()]
        public string AppName
        {
            get
            {
                return this._appName;
            }
            set
            {
                SetProperty(ref this._appName, value);
            }
        }

        [DataMember()]
        public string HostName
        {
            get
            {
                return this._hostName;
            }
            set
            {
                SetProperty(ref this._hostName, value);
            }
        }

        /// <summary>
        /// Persisted as a DataMember. It is a separate property from the internal, unpersisted
        /// LastPing on Subscriber.
        /// </summary>
        [DataMember()]
        public DateTime LastPing
        {
            get
            {
                return this._lastPing;
            }
            set
            {
                SetProperty(ref this._lastPing, value);
            }
        }

        [DataMember()]
        public long LastVersion
        {
            get
            {
                return this._lastVersion;
            }
            set
            {
                SetProperty(ref this._lastVersion, value);
            }
        }

        [DataMember()]
        public int Pk
        {
            get
            {
                return this._pk;
            }
            private set
            {
                SetProperty(ref this._pk, value);
            }
        }

        [DataMember()]
        public int Subscriber_fk
        {
            get
            {
                return GetForeignKey(ref this._subscriber_fk, this._subscriberRef);
            }
            set
            {
                // The setter is public, so the link can change here or through the Subscriber
                // property below, and both pass the same field pair to the base helpers.
                SetForeignKey<Subscriber>(ref this._subscriber_fk, value, ref this._subscriberRef);
            }
        }

        [DataMember()]
        public long Version
        {
            get
            {
                return this._version;
            }
            private set
            {
                SetProperty(ref this._version, value);
            }
        }

        public Subscriber Subscriber
        {
            get
            {
                return GetReference(ref this._subscriberRef, this._subscriber_fk);
            }
            set
            {
                SetReference(ref this._subscriberRef, value, ref this._subscriber_fk);
            }
        }
        public Subscriber_State()
        {
        }
    }
}
