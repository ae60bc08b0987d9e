/*
 * Holds one presence-zone row: a soft-delete flag, a rejecting flag, a timeout in seconds, version
 * counters and a foreign key to a Node, whose Name also serves as the zone's display text.
 * Writable fields are set through the base class's SetProperty, or through the paired
 * SetForeignKey and SetReference calls. Child rows are reached through collections keyed on their
 * PresenceZone_fk. Refresh merges a freshly loaded copy into this instance field by field against
 * an original snapshot.
 */
using System;
using System.ComponentModel;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using WELNETEC.Support;
using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// Only members marked DataMember take part in data contract serialization, so Node and the two
    /// child collections are left out of serialized copies.
    /// </summary>
    [DataContract]
    public class PresenceZone : WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, IContextEntity, IDatabaseEntity, IDatastoreEntity, IPresenceZone
    {
        #region Fields

        private long _createVersion;
        private bool _isDeleted;
        private int _node_fk;
        private int _pk;
        private bool _rejecting;
        private int _timeOutSeconds;
        private long _version;
        private Node _nodeRef;
        #endregion Fields

        #region Constructors
        #endregion Constructors


        #region Data Members

        [DataMember]
        public long CreateVersion
        {
            get { return _createVersion; }
            // CreateVersion, IsDeleted, Pk and Version have private setters, so outside code
            // cannot change them; inside the class they are written by Refresh, and Pk also by
            // EntityId.
            private set
            {
                SetProperty(ref _createVersion, value, "CreateVersion");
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
        public int Node_fk
        {
            // The getter gives GetForeignKey both the stored key and the cached Node. The setter
            // passes the cached reference by ref, so key and reference are handled as one pair.
            // Node's accessors mirror this from the reference side.
            get { return GetForeignKey<Node>(ref _node_fk, _nodeRef); }
            set
            {
                SetForeignKey(ref _node_fk, value, ref _nodeRef, "Node_fk");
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
        public bool Rejecting
        {
            get { return _rejecting; }
            set
            {
                SetProperty(ref _rejecting, value, "Rejecting");
            }
        }

        [DataMember]
        public int TimeOutSeconds
        {
            get { return _timeOutSeconds; }
            set
            {
                SetProperty(ref _timeOutSeconds, value, "TimeOutSeconds");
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
        #endregion Data Members

        #region Reference Members

        public Node Node
        {
            get { return GetReference(ref _nodeRef, _node_fk); }
            set
            {
                SetReference(ref _nodeRef, value, ref _node_fk, "Node");
            }
        }
        #endregion Reference Members

        #region Collection Members

        [IgnoreDataMember]
        public NeoEntityCollection<PresenceZoneMember> PresenceZoneMembers
        {
            // Children are selected by their PresenceZone_fk; PresenceZoneUsers below uses the
            // same key on its own child type.
            get { return GetCollection<PresenceZoneMember>(o => o.PresenceZone_fk); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<PresenceZoneUser> PresenceZoneUsers
        {
            get { return GetCollection<PresenceZoneUser>(o => o.PresenceZone_fk); }
        }
        #endregion Collection Members

        #region Methods
        #endregion Methods

        #region Enums
        #endregion Enums

        public override string ToString()
        {
            // Returns the Node's Name, or an empty string when no Node resolves, so a zone without
            // a node shows as empty text instead of throwing.
            if (Node != null)
            {
                return Node.Name;
            }
            return string.Empty;
        }

        #region Plumbing

        /// <summary>
        /// Writes go through the Pk property rather than the field, so they take the same
        /// SetProperty path as any other change.
        /// </summary>
        protected override int EntityId { get { return _pk; } set { Pk = value; } }

        // ReSharper disable ImplicitlyCapturedClosure
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            // A field takes the fresh value only when NeoCompare.Compare of the current value and
            // the original snapshot returns true. With bAutoSyncOnly set, only CreateVersion, Pk
            // and Version are considered, and the editable fields keep their local values. The
            // casts throw if either argument is another entity type.
            PresenceZone original = (PresenceZone)originalEntity;
            PresenceZone fresh = (PresenceZone)freshEntity;
            if (NeoCompare.Compare(CreateVersion, original.CreateVersion))
            {
                this.CreateVersion = fresh.CreateVersion;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, original.IsDeleted))
            {
                this.IsDeleted = fresh.IsDeleted;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(Node_fk, original.Node_fk))
            {
                this.Node_fk = fresh.Node_fk;
            }
            if (NeoCompare.Compare(Pk, original.Pk))
            {
                this.Pk = fresh.Pk;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(Rejecting, original.Rejecting))
            {
                this.Rejecting = fresh.Rejecting;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(TimeOutSeconds, original.TimeOutSeconds))
            {
                this.TimeOutSeconds = fresh.TimeOutSeconds;
            }
            if (NeoCompare.Compare(Version, original.Version))
            {
                this.Version = fresh.Version;
            }
        }
        // ReSharper restore ImplicitlyCapturedClosure
        #endregion Plumbing
    }

    #region Table Extensions
    #endregion Table Extensions
}
