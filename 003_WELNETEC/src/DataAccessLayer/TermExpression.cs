/*
 * Change-tracked entity for an expression of a given ExpressionType, owned by a node, that forms a
 * tree through an optional parent expression of the same type. Parent follows Parent_fk upward,
 * ChildTermExpressions collects the expressions whose Parent_fk refers here, and ExpressionTerms
 * gathers Term rows by Expression_fk. Refresh merges a fresh copy, and an original snapshot
 * decides which fields are replaced.
 */
using Microsoft.Extensions.Logging;
using System;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Runtime.Serialization;
using NeoLinq;
using Solrovia.Unison.Common;
using Solrovia.Unison.Abstractions.Interfaces;
using Solrovia.Unison.Abstractions.Enums;


namespace WELNETEC.DataAccessLayer {
	[DataContract]
		public class TermExpression: WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, IContextEntity, IDatabaseEntity, IDatastoreEntity, ITermExpression { 

			private long _createVersion;
			private bool _isDeleted;
			private int _ownerNode_fk;
			/// <summary>
			/// Nullable parent key: null means the expression has no parent, and such expressions
			/// are the roots of the tree.
			/// </summary>
			private int? _parent_fk;
			private int _pk;
			/// <summary>
			/// The tree path starts null, unlike the names in the other entities.
			/// </summary>
			private string _treePath;
			private ExpressionType _type;
			private long _version;
			private Node _ownerNodeRef;
			private TermExpression _parentRef;

			protected override int EntityId {
			    get { return _pk; }
			    set { Pk = value; }
			}
				
			/// <summary>
			/// The casts throw for other entity types. A field takes the fresh value only when
			/// NeoCompare.Compare of its current and original values returns true. With
			/// bAutoSyncOnly set, CreateVersion, Pk, TreePath and Version are still refreshed,
			/// while the owner, parent, type and deleted flag are not.
			/// </summary>
			protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
			{
				TermExpression originalTermExpression = (TermExpression) originalEntity;
				TermExpression freshTermExpression = (TermExpression) freshEntity;
		
				if (NeoCompare.Compare(this.CreateVersion, originalTermExpression.CreateVersion))
					this.CreateVersion = freshTermExpression.CreateVersion;
				if (!bAutoSyncOnly && NeoCompare.Compare(this.IsDeleted, originalTermExpression.IsDeleted))
					this.IsDeleted = freshTermExpression.IsDeleted;
				if (!bAutoSyncOnly && NeoCompare.Compare(this.OwnerNode_fk, originalTermExpression.OwnerNode_fk))
					this.OwnerNode_fk = freshTermExpression.OwnerNode_fk;
				if (!bAutoSyncOnly && NeoCompare.Compare(this.Parent_fk, originalTermExpression.Parent_fk))
					this.Parent_fk = freshTermExpression.Parent_fk;
				if (NeoCompare.Compare(this.Pk, originalTermExpression.Pk))
					this.Pk = freshTermExpression.Pk;
				// TreePath is refreshed even in auto-sync mode, like the version fields.
				if (NeoCompare.Compare(this.TreePath, originalTermExpression.TreePath))
					this.TreePath = freshTermExpression.TreePath;
				if (!bAutoSyncOnly && NeoCompare.Compare(this.Type, originalTermExpression.Type))
					this.Type = freshTermExpression.Type;
				if (NeoCompare.Compare(this.Version, originalTermExpression.Version))
					this.Version = freshTermExpression.Version;
			}
				
			[DataMember]
			public long CreateVersion {
				get { return _createVersion; }
				private set { SetProperty(ref _createVersion, value); }
			}

			[DataMember]
			public bool IsDeleted {
				get { return _isDeleted; }
				private set { SetProperty(ref _isDeleted, value); }
			}

			/// <summary>
			/// The required owner key is an int, so it reads zero before it is set. The getter also
			/// passes the cached Node to GetForeignKey.
			/// </summary>
			[DataMember]
			public int OwnerNode_fk {
				get { return GetForeignKey(ref _ownerNode_fk, _ownerNodeRef); }
				set { SetForeignKey(ref _ownerNode_fk, value, ref _ownerNodeRef); }
			}

			[DataMember]
			public int? Parent_fk {
				get { return GetForeignKey(ref _parent_fk, _parentRef); }
				set { SetForeignKey(ref _parent_fk, value, ref _parentRef); }
			}

			[DataMember]
			public int Pk {
				get { return _pk; }
				private set { SetProperty(ref _pk, value); }
			}

			/// <summary>
			/// The setter is private, so within this class only Refresh and deserialization set the
			/// path.
			/// </summary>
			[DataMember]
			public string TreePath {
				get { return _treePath; }
				private set { SetProperty(ref _treePath, value); }
			}

			[DataMember]
			public ExpressionType Type {
				get { return _type; }
				set { SetProperty(ref _type, value); }
			}

			[DataMember]
			public long Version {
				get { return _version; }
				private set { SetProperty(ref _version, value); }
			}
			
			[IgnoreDataMember]
			public NeoEntityCollection<Term> ExpressionTerms { get { return GetCollection<Term>(o=>o.Expression_fk); } }
			
			public Node OwnerNode {
				get { return GetReference(ref _ownerNodeRef, _ownerNode_fk); }
				set { SetReference(ref _ownerNodeRef, value, ref _ownerNode_fk); }
			}
			
			/// <summary>
			/// The self-reference is resolved through the _parentRef and _parent_fk pair, and
			/// assigning it hands _parent_fk by ref to SetReference.
			/// </summary>
			public TermExpression Parent {
				get { return GetReference(ref _parentRef, _parent_fk); }
				set { SetReference(ref _parentRef, value, ref _parent_fk); }
			}
			/// <summary>
			/// Children are found by their Parent_fk, so this collection and Parent give both
			/// directions of the tree. The collection is rebuilt on every read and left out of
			/// serialization.
			/// </summary>
			[IgnoreDataMember]
			public NeoEntityCollection<TermExpression> ChildTermExpressions { get { return GetCollection<TermExpression>(o=>o.Parent_fk); } }
	}
}
