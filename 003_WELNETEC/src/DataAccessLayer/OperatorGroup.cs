/*
 * Defines an operator group record that the data layer can serialize, refresh and navigate, plus a
 * table query that finds the super-user group. Scalar columns sit in private fields written
 * through SetProperty. Each parent link pairs a key field with a reference field, and both the _fk
 * property and the navigation property hand that pair to the base helpers. Child rows are reached
 * through collections filtered on their OperatorGroup_fk. Pk, CreateVersion, GroupType, IsDeleted
 * and Version have private setters, so outside code changes them only through a constructor,
 * EntityId or Refresh.
 */
namespace WELNETEC.DataAccessLayer
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using System.Runtime.Serialization;
    using Solrovia.Unison.Abstractions.Enums;
    using NeoLinq;

    /// <summary>
    /// DataContract serialization includes only members marked DataMember, so the navigation
    /// properties and the IgnoreDataMember collections below never travel with a serialized group.
    /// </summary>
    [DataContract()]
    public class OperatorGroup : WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, Solrovia.Unison.Abstractions.Interfaces.IOperatorGroup
    {
        private int _authorityLevel;
        private long _createVersion;
        /// <summary>
        /// The key is nullable, so a group may have no default profile; the Node key is a plain int
        /// and always holds some value.
        /// </summary>
        private int? _defaultProfile_fk;
        private Solrovia.Unison.Abstractions.Enums.OperatorGroupType _groupType;
        private bool _isDeleted;
        private string _mapSecurityLevel;
        private int _node_fk;
        private int _pk;
        private long _version;
        /// <summary>
        /// Each reference field is passed by ref together with its key field to GetForeignKey,
        /// SetForeignKey, GetReference and SetReference, so both members of a pair must be changed
        /// through those helpers and not by writing one field alone.
        /// </summary>
        private SegmentationProfile _defaultProfileRef;
        private Node _nodeRef;

        /// <summary>
        /// Chains to the typed constructor, so a group created without arguments is a Normal group.
        /// </summary>
        public OperatorGroup() : this(OperatorGroupType.Normal)
        {
        }

        /// <summary>
        /// GroupType has a private setter, so this constructor is the only public place where the
        /// group kind is chosen; after that only Refresh can change it.
        /// </summary>
        public OperatorGroup(Solrovia.Unison.Abstractions.Enums.OperatorGroupType groupType)
        {
            this.GroupType = groupType;
        }

        /// <summary>
        /// Reads the raw primary key, but writes go through Pk, so the same SetProperty path runs
        /// as for any other column change.
        /// </summary>
        protected override int EntityId
        {
            get
            {
                return this._pk;
            }
            set
            {
                this.Pk = value;
            }
        }

        /// <summary>
        /// Merges values from a freshly loaded copy into this instance. Each column is overwritten
        /// with fresh's value only when NeoCompare.Compare of the current value and original's
        /// value returns true. When bAutoSyncOnly is true, only CreateVersion, Pk and Version are
        /// considered and every other column keeps its current value.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            var original = (OperatorGroup)originalEntity;
            var fresh = (OperatorGroup)freshEntity;
            if (!bAutoSyncOnly && NeoCompare.Compare(AuthorityLevel, original.AuthorityLevel))
            {
                AuthorityLevel = fresh.AuthorityLevel;
            }

            // CreateVersion, Pk and Version carry no bAutoSyncOnly check, so they are refreshed in
            // both modes.
            if (NeoCompare.Compare(CreateVersion, original.CreateVersion))
            {
                CreateVersion = fresh.CreateVersion;
            }

            if (!bAutoSyncOnly && NeoCompare.Compare(DefaultProfile_fk, original.DefaultProfile_fk))
            {
                DefaultProfile_fk = fresh.DefaultProfile_fk;
            }

            if (!bAutoSyncOnly && NeoCompare.Compare(GroupType, original.GroupType))
            {
                GroupType = fresh.GroupType;
            }

            if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, original.IsDeleted))
            {
                IsDeleted = fresh.IsDeleted;
            }

            if (!bAutoSyncOnly && NeoCompare.Compare(MapSecurityLevel, original.MapSecurityLevel))
            {
                MapSecurityLevel = fresh.MapSecurityLevel;
            }

            if (!bAutoSyncOnly && NeoCompare.Compare(Node_fk, original.Node_fk))
            {
                Node_fk = fresh.Node_fk;
            }

            if (NeoCompare.Compare(Pk, original.Pk))
            {
                Pk = fresh.Pk;
            }

            if (NeoCompare.Compare(Version, original.Version))
            {
                Version = fresh.Version;
            }
        }

        [DataMember()]
        public int AuthorityLevel
        {
            get
            {
                return this._authorityLevel;
            }
            set
            {
                this.SetProperty(ref _authorityLevel, value, "AuthorityLevel");
            }
        }

        [DataMember()]
        public long CreateVersion
        {
            get
            {
                return this._createVersion;
            }
            private set
            {
                this.SetProperty(ref _createVersion, value, "CreateVersion");
            }
        }

        [DataMember()]
        public int? DefaultProfile_fk
        {
            get
            {
                // Passes both the stored key and the reference field to the base helper, so the
                // key reported here may be worked out from the reference as well as from the
                // field.
                return GetForeignKey<SegmentationProfile>(ref _defaultProfile_fk, _defaultProfileRef);
            }
            set
            {
                SetForeignKey(ref _defaultProfile_fk, value, ref _defaultProfileRef, "DefaultProfile_fk");
            }
        }

        [DataMember()]
        public Solrovia.Unison.Abstractions.Enums.OperatorGroupType GroupType
        {
            get
            {
                return this._groupType;
            }
            private set
            {
                this.SetProperty(ref _groupType, value, "GroupType");
            }
        }

        [DataMember()]
        public bool IsDeleted
        {
            get
            {
                return this._isDeleted;
            }
            private set
            {
                this.SetProperty(ref _isDeleted, value, "IsDeleted");
            }
        }

        [DataMember()]
        public string MapSecurityLevel
        {
            get
            {
                return this._mapSecurityLevel;
            }
            set
            {
                this.SetProperty(ref _mapSecurityLevel, value, "MapSecurityLevel");
            }
        }

        [DataMember()]
        public int Node_fk
        {
            get
            {
                return GetForeignKey<Node>(ref _node_fk, _nodeRef);
            }
            set
            {
                SetForeignKey(ref _node_fk, value, ref _nodeRef, "Node_fk");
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
                this.SetProperty(ref _pk, value, "Pk");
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
                this.SetProperty(ref _version, value, "Version");
            }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<AreaOfResponsibilityFailover> AreaOfResponsibilityFailovers
        {
            get
            {
                // Each collection selects child rows whose OperatorGroup_fk points back at this
                // group; the lambda names the child's key column and does not filter on it.
                return GetCollection<AreaOfResponsibilityFailover>(o=>o.OperatorGroup_fk);
            }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<ClientConfig> ClientConfigs
        {
            get
            {
                return GetCollection<ClientConfig>(o => o.OperatorGroup_fk);
            }
        }

        /// <summary>
        /// Not marked DataMember, so the default profile object itself is never serialized; only
        /// DefaultProfile_fk is.
        /// </summary>
        public SegmentationProfile DefaultProfile
        {
            get
            {
                return GetReference<SegmentationProfile>(ref _defaultProfileRef, _defaultProfile_fk); 
            }
            set
            {
                    SetReference(ref _defaultProfileRef, value,ref _defaultProfile_fk, "DefaultProfile");
            }
        }

        /// <summary>
        /// Like DefaultProfile, not serialized; the node travels only as Node_fk.
        /// </summary>
        public Node Node
        {
            get
            {
                return GetReference<Node>(ref _nodeRef, _node_fk); 
            }
            set
            {
                    SetReference(ref _nodeRef, value,ref _node_fk, "Node");
            }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<OperatorGroupAreaOfResponsibility> OperatorGroupAreaOfResponsibilities
        {
            get
            {
                return GetCollection<OperatorGroupAreaOfResponsibility>(o => o.OperatorGroup_fk);
            }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<OperatorGroupGraphic> OperatorGroupGraphics
        {
            get
            {
                return GetCollection<OperatorGroupGraphic>(o => o.OperatorGroup_fk);
            }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<OperatorGroupMember> OperatorGroupMembers
        {
            get
            {
                return GetCollection<OperatorGroupMember>(o => o.OperatorGroup_fk);
            }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<OperatorGroupMethod> OperatorGroupMethods
        {
            get
            {
                return GetCollection<OperatorGroupMethod>(o => o.OperatorGroup_fk);
            }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<OperatorGroupSegmentationProfile> OperatorGroupSegmentationProfiles
        {
            get
            {
                return GetCollection<OperatorGroupSegmentationProfile>(o => o.OperatorGroup_fk);
            }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<ProfileAccess> ProfileAccesses
        {
            get
            {
                return GetCollection<ProfileAccess>(o => o.OperatorGroup_fk);
            }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<Subscriber> Subscribers
        {
            get
            {
                return GetCollection<Subscriber>(o => o.OperatorGroup_fk);
            }
        }
    }

    public static class OperatorGroupTableExtensions
    {
        /// <summary>
        /// Returns the first group that is not deleted and has type SuperUsers. When no group
        /// matches, FirstOrDefault yields null, so callers must handle a missing super group. No
        /// ordering is applied, so if several groups match, which one comes back depends on the
        /// table's enumeration order.
        /// </summary>
        public static OperatorGroup GetSuperGroup(this DatastoreTable<OperatorGroup> pThis)
        {
            return pThis.Where(opg => !opg.IsDeleted && opg.GroupType == OperatorGroupType.SuperUsers).FirstOrDefault();
        }
    }
}
