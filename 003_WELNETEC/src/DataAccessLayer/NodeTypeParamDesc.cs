/*
 * Maps one parameter description that belongs to a node type: its data type, default value, DescID
 * and name, plus fields for the key, the versions and soft deletion. Each property writes through
 * the base class SetProperty. The node type link is held both as NodeType_fk and as a cached
 * NodeType reference, and the foreign key helpers handle the two together. Refresh copies values
 * from a freshly loaded copy into this instance. The table extensions look a description up by
 * node type and DescID and skip soft-deleted rows unless asked.
 */
using System;
using Solrovia.Unison.Abstractions.Enums;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Data.Linq;
using Solrovia.Unison.Abstractions.Interfaces;
using NeoLinq;
using System.Linq;
using WELNETEC.Support;

namespace WELNETEC.DataAccessLayer
{
    [DataContract]
    public class NodeTypeParamDesc : WelnetecEntity, IParamDescObject, Solrovia.Unison.Abstractions.Interfaces.INodeTypeParamDesc
    {
		#region Backing fields

		private long _createVersion;
		private ParamDescType _dataType;
		private string _defaultValue = string.Empty;
		private int _descID;
		private bool _isDeleted;
		private string _name = string.Empty;
		private int _nodeType_fk;
		private int _pk;
		private long _version;
		/// <summary>
		/// Cached NodeType object that pairs with _nodeType_fk; both are passed together to the
		/// foreign key and reference helpers below.
		/// </summary>
		private NodeType _nodeTypeRef;
		#endregion

		#region IEntity<int> Members

		/// <summary>
		/// Routes the base class identity to _pk, so setting the id goes through the private Pk
		/// setter and SetProperty.
		/// </summary>
		protected override int EntityId
		{
			get { return _pk; }
			set { Pk = value; }
		}

		#endregion IEntity<int> Members

		#region IModificationTrackable Members

		/// <summary>
		/// A property takes the fresh value only when NeoCompare.Compare of its current and
		/// original values is true. CreateVersion, Pk and Version are checked on every call, but
		/// the rest are skipped when bAutoSyncOnly is true, so an auto-sync-only pass can change
		/// only those three. Both casts throw InvalidCastException if either entity is of another
		/// type.
		/// </summary>
		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
			NodeTypeParamDesc original = (NodeTypeParamDesc)originalEntity;
			NodeTypeParamDesc freshData = (NodeTypeParamDesc)freshEntity;

			if (NeoCompare.Compare(CreateVersion, original.CreateVersion))
				CreateVersion = freshData.CreateVersion;
			if (!bAutoSyncOnly && NeoCompare.Compare(DataType, original.DataType))
				DataType = freshData.DataType;
			if (!bAutoSyncOnly && NeoCompare.Compare(DefaultValue, original.DefaultValue))
				DefaultValue = freshData.DefaultValue;
			if (!bAutoSyncOnly && NeoCompare.Compare(DescID, original.DescID))
				DescID = freshData.DescID;
			if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, original.IsDeleted))
				IsDeleted = freshData.IsDeleted;
			if (!bAutoSyncOnly && NeoCompare.Compare(Name, original.Name))
				Name = freshData.Name;
			if (!bAutoSyncOnly && NeoCompare.Compare(NodeType_fk, original.NodeType_fk))
				NodeType_fk = freshData.NodeType_fk;
			if (NeoCompare.Compare(Pk, original.Pk))
				Pk = freshData.Pk;
			if (NeoCompare.Compare(Version, original.Version))
				Version = freshData.Version;
		}


		#endregion IModificationTrackable Members

		#region Serializable and Uniquifyable properties

		[DataMember]
		public long CreateVersion
		{
			get { return _createVersion; }
			private set { SetProperty(ref _createVersion, value); }
		}
		[DataMember]
		public ParamDescType DataType
		{
			get { return _dataType; }
			set { SetProperty(ref _dataType, value); }
		}
		[DataMember]
		public string DefaultValue
		{
			get { return _defaultValue; }
			set { SetProperty(ref _defaultValue, value); }
		}
		[DataMember]
		public int DescID
		{
			get { return _descID; }
			set { SetProperty(ref _descID, value); }
		}
		[DataMember]
		public bool IsDeleted
		{
			get { return _isDeleted; }
			private set { SetProperty(ref _isDeleted, value); }
		}
		[DataMember]
		public string Name
		{
			get { return _name; }
			set { SetProperty(ref _name, value); }
		}
		[DataMember]
		public int NodeType_fk
		{
			// The key is read through GetForeignKey together with the cached reference rather than
			// from the field alone, and the setter also passes the reference field so the link is
			// updated along with the key.
			get { return GetForeignKey(ref _nodeType_fk, _nodeTypeRef); }
			set { SetForeignKey(ref _nodeType_fk, value, ref _nodeTypeRef); }
		}
		[DataMember]
		public int Pk
		{
			get { return _pk; }
			private set { SetProperty(ref _pk, value); }
		}
		[DataMember]
		public long Version
		{
			get { return _version; }
			private set { SetProperty(ref _version, value); }
		}

		#endregion Serializable properties

		#region Association Sets

		/// <summary>
		/// Parameters whose NodeTypeParamDesc_fk points at this description; IgnoreDataMember keeps
		/// the set out of serialization.
		/// </summary>
		[IgnoreDataMember]
		public NeoEntityCollection<NodeParam> NodeParams { get { return GetCollection<NodeParam>(o => o.NodeTypeParamDesc_fk); } }

		#endregion
		#region Foreign Key Associations

        /// <summary>
        /// Has no DataMember, so under the DataContract opt-in rules the linked NodeType is not
        /// serialized; only NodeType_fk is.
        /// </summary>
        public NodeType NodeType
        {
            get { return GetReference(ref _nodeTypeRef, _nodeType_fk); }
            set { SetReference(ref _nodeTypeRef, value, ref _nodeType_fk); }
        }

		#endregion
	}

	public static class NodeTypeParamDescTableExtensions
	{
		public static NodeTypeParamDesc GetNodeTypeParamDescByID(this DatastoreTable<NodeTypeParamDesc> pTable, NodeType pNodeType, Enum eDescID, bool bIncludeDeleted = false)
		{
			// Converts the enum through Tools.GetEnumValue and delegates to the int overload,
			// passing bIncludeDeleted on unchanged.
			return GetNodeTypeParamDescByID(pTable, pNodeType, Tools.GetEnumValue(eDescID), bIncludeDeleted);
		}

		/// <summary>
		/// The description of the node type with the given DescID; deleted ones only when asked.
		/// </summary>
		public static NodeTypeParamDesc GetNodeTypeParamDescByID(this DatastoreTable<NodeTypeParamDesc> pTable, NodeType pNodeType, int iDescID, bool bIncludeDeleted)
		{
			// pNodeType must not be null, since its Pk is read. With no match the result is null,
			// and if several rows match only the first is returned. For example, with
			// bIncludeDeleted false a row whose IsDeleted is true is skipped even when its
			// NodeType_fk and DescID match.
			return pTable.Where(d => d.NodeType_fk == pNodeType.Pk && d.DescID == iDescID && (bIncludeDeleted || !d.IsDeleted)).FirstOrDefault();
		}
	}
}
