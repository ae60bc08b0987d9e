/*
 * Defines the data-contract entity for one object on a graphic view. It links by foreign keys to a
 * GraphicView, an optional Node and an optional Term, and exposes a collection of
 * GraphicObjectAction rows. Key and reference properties read and write through base-class helpers
 * that keep each key field paired with its cached referenced entity. For a template object,
 * CurrentNode and CurrentTerm return values set from outside instead of the loaded Node and Term.
 * Refresh copies values from a fresh entity into this one field by field.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;
using Solrovia.Unison.Common;

//dependent DataStoreObjects: Node,TERM

namespace WELNETEC.DataAccessLayer
{
	/// <summary>
	/// Object added for memory usage reduction of graphic map screens.
	/// </summary>
	[DataContract]
	public class GraphicObject : WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, IContextEntity, IDatabaseEntity, IDatastoreEntity, IGraphicObject
	{
		/// <summary>
		/// These hold whatever CurrentNode and CurrentTerm were last given, and they are returned
		/// only while IsTemplate is true.
		/// </summary>
		[IgnoreDataMember]
		Node m_pRealNode = null;
		[IgnoreDataMember]
		Term m_pRealTerm = null;

		private long _createVersion;
		private Guid _elementGuid;
		private int _graphicView_fk;
		private bool _isDeleted;
		private int? _node_fk;
		private int _pk;
		private int? _term_fk;
		private long _version;
		private GraphicView _graphicViewRef;
		private Node _nodeRef;
		private Term _termRef;

		/// <summary>
		/// Part of the graphic objects memory usage reduction.
		/// </summary>
		public bool IsTemplate
		{
			// IsTemplate is not marked DataMember, so the data contract does not carry it and a
			// deserialized object has it false.
			get;
			set;
		}

		/// <summary>
		/// Part of the graphic objects memory usage reduction.
		/// </summary>
		public Node CurrentNode
		{
			get
			{
				// The setter writes the field whether or not IsTemplate is set, so a value set on
				// a non-template object only shows up once IsTemplate becomes true.
				if (IsTemplate) return m_pRealNode;
				else return Node;
			}
			set
			{
				m_pRealNode = value;
			}
		}


		/// <summary>
		/// Part of the graphic objects memory usage reduction.
		/// </summary>
		public Term CurrentTerm
		{
			get
			{
				if (IsTemplate) return m_pRealTerm;
				else return Term;
			}
			set
			{
				m_pRealTerm = value;
			}
		}

		protected override int EntityId
		{
			get { return _pk; }
			// The setter goes through Pk's SetProperty call rather than writing _pk directly.
			set { Pk = value; }
		}

		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
			GraphicObject original = (GraphicObject)originalEntity;
			GraphicObject fresh = (GraphicObject)freshEntity;

			// With bAutoSyncOnly set, only CreateVersion, Pk and Version are considered. Every
			// other field is copied from fresh only on a full refresh, and each copy depends on
			// NeoCompare.Compare of the current value against originalEntity's value.
			if (NeoCompare.Compare(CreateVersion, original.CreateVersion))
				CreateVersion = fresh.CreateVersion;
			if (!bAutoSyncOnly && NeoCompare.Compare(ElementGuid, original.ElementGuid))
				ElementGuid = fresh.ElementGuid;
			if (!bAutoSyncOnly && NeoCompare.Compare(GraphicView_fk, original.GraphicView_fk))
				GraphicView_fk = fresh.GraphicView_fk;
			if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, original.IsDeleted))
				IsDeleted = fresh.IsDeleted;
			if (!bAutoSyncOnly && NeoCompare.Compare(Node_fk, original.Node_fk))
				Node_fk = fresh.Node_fk;
			if (NeoCompare.Compare(Pk, original.Pk))
				Pk = fresh.Pk;
			if (!bAutoSyncOnly && NeoCompare.Compare(Term_fk, original.Term_fk))
				Term_fk = fresh.Term_fk;
			if (NeoCompare.Compare(Version, original.Version))
				Version = fresh.Version;
		}

		[DataMember]
		public long CreateVersion
		{
			get { return _createVersion; }
			private set { SetProperty(ref _createVersion, value, "CreateVersion"); }
		}

		[DataMember]
		public Guid ElementGuid
		{
			get { return _elementGuid; }
			set { SetProperty(ref _elementGuid, value, "ElementGuid"); }
		}

		[DataMember]
		public int GraphicView_fk
		{
			// The key and the reference share _graphicView_fk and _graphicViewRef, so
			// GetForeignKey and GetReference each see the other's cached side. Node and Term are
			// paired with their fields the same way.
			get { return GetForeignKey<GraphicView>(ref _graphicView_fk, _graphicViewRef); }
			set { SetForeignKey<GraphicView>(ref _graphicView_fk, value, ref _graphicViewRef, "GraphicView_fk"); }
		}

		[DataMember]
		public bool IsDeleted
		{
			get { return _isDeleted; }
			private set { SetProperty(ref _isDeleted, value, "IsDeleted"); }
		}

		[DataMember]
		public int? Node_fk
		{
			get { return GetForeignKey<Node>(ref _node_fk, _nodeRef); }
			set { SetForeignKey<Node>(ref _node_fk, value, ref _nodeRef, "Node_fk"); }
		}

		[DataMember]
		public int Pk
		{
			get { return _pk; }
			private set { SetProperty(ref _pk, value, "Pk"); }
		}

		[DataMember]
		public int? Term_fk
		{
			get { return GetForeignKey<Term>(ref _term_fk, _termRef); }
			set { SetForeignKey<Term>(ref _term_fk, value, ref _termRef, "Term_fk"); }
		}

		[DataMember]
		public long Version
		{
			get { return _version; }
			private set { SetProperty(ref _version, value, "Version"); }
		}

		public GraphicView GraphicView
		{
			get { return GetReference<GraphicView>(ref _graphicViewRef, _graphicView_fk); }
			set { SetReference<GraphicView>(ref _graphicViewRef, value, ref _graphicView_fk, "GraphicView"); }
		}

		public Node Node
		{
			get { return GetReference<Node>(ref _nodeRef, _node_fk); }
			set { SetReference<Node>(ref _nodeRef, value, ref _node_fk, "Node"); }
		}

		public Term Term
		{
			get { return GetReference<Term>(ref _termRef, _term_fk); }
			set { SetReference<Term>(ref _termRef, value, ref _term_fk, "Term"); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<GraphicObjectAction> GraphicObjectActions
		{
			// Child actions are found through their GraphicObject_fk, and the collection is
			// excluded from serialization.
			get { return GetCollection<GraphicObjectAction>(o => o.GraphicObject_fk); }
		}

		public GraphicObject()
		{
		}
	}
}
