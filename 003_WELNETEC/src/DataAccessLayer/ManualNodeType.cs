/*
 * Records one pairing of a parent NodeType with a child NodeType as a serializable entity on the
 * WelnetecEntity base. Both links point at the same entity type but use separate key and reference
 * fields, so the parent and child links are independent even when both name the same NodeType.
 * Each _fk property and its navigation property pass the same field pair to the base's
 * SetForeignKey or SetReference. Refresh merges values from a fresh copy of the entity against the
 * original copy.
 */
using System;
using System.Runtime.Serialization;
using NeoLinq;

namespace WELNETEC.DataAccessLayer
{
    [DataContract]
    public class ManualNodeType : WelnetecEntity,	
Solrovia.Unison.Abstractions.Interfaces.IManualNodeType    {
        /// <summary>
        /// _childType_fk goes with _childTypeRef and _parentType_fk goes with _parentTypeRef;
        /// mixing up the pairs would swap parent and child.
        /// </summary>
        private int _childType_fk;
        private long _createVersion;
        private bool _isDeleted;
        private int _parentType_fk;
        private int _pk;
        private long _version;
        private NodeType _childTypeRef;
        private NodeType _parentTypeRef;

        #region Overrides of WelnetecEntity

        protected override int EntityId
        {
	        get { return _pk; }
	        // The setter uses the private Pk setter so SetProperty sees the change; the getter
	        // reads _pk directly.
	        set { Pk = value; }
        }

        /// <summary>
        /// Each value is replaced by the fresh one only when NeoCompare.Compare(current, original)
        /// returns true. With bAutoSyncOnly true, ChildType_fk, ParentType_fk and IsDeleted are
        /// skipped before Compare runs, so only CreateVersion, Pk and Version can change.
        /// </summary>
        protected override void Refresh(NeoLinq.IContextEntity originalEntity, NeoLinq.IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            // Another entity type throws InvalidCastException here. A null argument fails at the
            // first property read.
            var originalObject = (ManualNodeType)originalEntity;
            var freshObject = (ManualNodeType)freshEntity;

	        if (!bAutoSyncOnly && NeoCompare.Compare(ChildType_fk, originalObject.ChildType_fk)) ChildType_fk = freshObject.ChildType_fk;
	        if (NeoCompare.Compare(CreateVersion, originalObject.CreateVersion)) CreateVersion = freshObject.CreateVersion;
	        if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, originalObject.IsDeleted)) IsDeleted = freshObject.IsDeleted;
	        if (!bAutoSyncOnly && NeoCompare.Compare(ParentType_fk, originalObject.ParentType_fk)) ParentType_fk = freshObject.ParentType_fk;
	        if (NeoCompare.Compare(Pk, originalObject.Pk)) Pk = freshObject.Pk;
	        if (NeoCompare.Compare(Version, originalObject.Version)) Version = freshObject.Version;
        }

        #endregion
        [DataMember]
        public int ChildType_fk
        {
            get
            {
                // The value comes from GetForeignKey given both the stored child key and
                // _childTypeRef, not from the field alone.
                return GetForeignKey(ref _childType_fk, _childTypeRef);
            }
            set
            {
                SetForeignKey(ref _childType_fk, value, ref _childTypeRef, "ChildType_fk");
            }
        }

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
        public bool IsDeleted
        {
            get { return _isDeleted; }
            private set
            {
                SetProperty(ref _isDeleted, value, "IsDeleted");
            }
        }

        [DataMember]
        public int ParentType_fk
        {
            get
            {
                return GetForeignKey(ref _parentType_fk, _parentTypeRef);
            }
            set
            {
                SetForeignKey(ref _parentType_fk, value, ref _parentTypeRef, "ParentType_fk");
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
        public long Version
        {
            get { return _version; }
            private set
            {
                SetProperty(ref _version, value, "Version");
            }
        }

        /// <summary>
        /// ChildType and ParentType have no DataMember attribute, so DataContractSerializer sends
        /// only the two key ints.
        /// </summary>
        public NodeType ChildType
        {
            // The getter reads the _childType_fk field directly rather than the ChildType_fk
            // property when resolving the reference.
            get { return GetReference(ref _childTypeRef, _childType_fk); }
            set { SetReference(ref _childTypeRef, value, ref _childType_fk, "ChildType"); }
        }

        public NodeType ParentType
        {
            get { return GetReference(ref _parentTypeRef, _parentType_fk); }
            set { SetReference(ref _parentTypeRef, value, ref _parentType_fk, "ParentType"); }
        }
    }
}
