/*
 * Links one node to one tag by holding both foreign keys, each paired with a cached reference
 * object. Accessors pass key and reference together to the base helpers, and Refresh merges a
 * fresh copy against an original snapshot. ToString shows the tag's name.
 */
using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace WELNETEC.DataAccessLayer
{
	/// <summary>
	/// Stores tags assigned to Nodes.
	/// </summary>
	[DataContract]
    public class NodeTag : WelnetecEntity, INodeTag
    {
        private long _createVersion;
        private bool _isDeleted;
        private int _node_fk;
        private int _pk;
        private int _tag_fk;
        private long _version;
        private Node _nodeRef;
        private Tag _tagRef;

        public override string ToString()
        {
            // Goes through the Tag accessor, which hands _tagRef and _tag_fk to GetReference;
            // unlike NodePropertyData there is no "???" fallback here.
            return Tag.Name;
        }

        protected override int EntityId
        {
            get { return _pk; }
            set { this.Pk = value; }
        }
        #region Entity Member Refresh
		/// <summary>
		/// A field takes the fresh value only when NeoCompare.Compare of its current and original
		/// values is true. When bAutoSyncOnly is set, IsDeleted, Node_fk and Tag_fk stay as they
		/// are, and only CreateVersion, Pk and Version can be refreshed.
		/// </summary>
		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
			NodeTag original=(NodeTag)originalEntity;
			NodeTag fresh=(NodeTag)freshEntity;

            if (NeoCompare.Compare(this.CreateVersion, original.CreateVersion))
				this.CreateVersion = fresh.CreateVersion;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.IsDeleted, original.IsDeleted))
				this.IsDeleted = fresh.IsDeleted;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Node_fk, original.Node_fk))
				this.Node_fk = fresh.Node_fk;
            if (NeoCompare.Compare(this.Pk, original.Pk))
				this.Pk = fresh.Pk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Tag_fk, original.Tag_fk))
				this.Tag_fk = fresh.Tag_fk;
            if (NeoCompare.Compare(this.Version, original.Version))
				this.Version = fresh.Version;
		}
		#endregion

        #region Entity Members
        [DataMember]
        public long CreateVersion
        {
            get { return _createVersion; }
            private set { SetProperty<long>(ref _createVersion, value, "CreateVersion"); }
        }

        [DataMember]
        public bool IsDeleted
        {
            get { return _isDeleted; }
            private set { SetProperty<bool>(ref _isDeleted, value, "IsDeleted"); }
        }

        [DataMember]
        public int Node_fk
        {
            get { return GetForeignKey<Node>(ref _node_fk, _nodeRef); }
            set { SetForeignKey<Node>(ref _node_fk, value, ref _nodeRef, "Node_fk"); }
        }

        [DataMember]
        public int Pk
        {
            get { return _pk; }
            private set { SetProperty<int>(ref _pk, value, "Pk"); }
        }

        [DataMember]
        public int Tag_fk
        {
            // Like Node_fk, the getter receives the cached Tag as well as the key, and the setter
            // receives both by ref, so a key write and the Tag reference are handled together.
            get { return GetForeignKey<Tag>(ref _tag_fk, _tagRef); }
            set { SetForeignKey<Tag>(ref _tag_fk, value, ref _tagRef, "Tag_fk"); }
        }

        [DataMember]
        public long Version
        {
            get { return _version; }
            private set { SetProperty<long>(ref _version, value, "Version"); }
        }

        public Node Node
        {
            get { return GetReference<Node>(ref _nodeRef, _node_fk); }
            set { SetReference<Node>(ref _nodeRef, value, ref _node_fk, "Node"); }
        }

        public Tag Tag
        {
            get { return GetReference<Tag>(ref _tagRef, _tag_fk); }
            set { SetReference<Tag>(ref _tagRef, value, ref _tag_fk, "Tag"); }
        }
        #endregion

    }
}
