/*
 * Maps one row linking a Node and a GraphicView by integer key onto a WelnetecEntity subclass,
 * together with an IsDeleted flag and two version counters. Each key is held twice, as an integer
 * field and as a cached object, and the key and reference properties both pass that pair to the
 * base helpers. Refresh copies values from a fresh copy into this instance. Because their setters
 * are private, inside the class only Refresh and EntityId write CreateVersion, IsDeleted, Pk and
 * Version.
 */
using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace WELNETEC.DataAccessLayer
{
	[DataContract]
	public class NodeDefaultObject : WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, IContextEntity, Solrovia.Unison.Abstractions.Interfaces.IDatabaseEntity, Solrovia.Unison.Abstractions.Interfaces.IDatastoreEntity, Solrovia.Unison.Abstractions.Interfaces.INodeDefaultObject
	{

		#region Fields

		/// <summary>
		/// Each _fk integer and its matching Ref object form a pair that the key property and the
		/// reference property both hand to the base helpers.
		/// </summary>
		private long _createVersion;
		private int _graphicView_fk;
		private bool _isDeleted;
		private int _node_fk;
		private int _pk;
		private long _version;
		private GraphicView _graphicViewRef;
		private Node _nodeRef;

		#endregion

		#region Overrides

		/// <summary>
		/// The getter reads _pk directly, but the setter goes through Pk, so an id assigned by the
		/// base class passes through SetProperty like any other change.
		/// </summary>
		protected override int EntityId
		{
			get { return _pk; }
			set { Pk = value; }
		}

		/// <summary>
		/// Both arguments must be non-null NodeDefaultObject instances, or the casts and the reads
		/// below throw. A field takes the fresh value only when NeoCompare.Compare returns true for
		/// this entity's value and the original's. When bAutoSyncOnly is true, only CreateVersion,
		/// Pk and Version are considered. For example, GraphicView_fk keeps its current value even
		/// if fresh holds a different key.
		/// </summary>
		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
			NodeDefaultObject original = (NodeDefaultObject)originalEntity;
			NodeDefaultObject fresh = (NodeDefaultObject)freshEntity;

			if (NeoCompare.Compare<long>(CreateVersion, original.CreateVersion))
				CreateVersion = fresh.CreateVersion;
			if (!bAutoSyncOnly && NeoCompare.Compare<int>(GraphicView_fk, original.GraphicView_fk))
				GraphicView_fk = fresh.GraphicView_fk;
			if (!bAutoSyncOnly && NeoCompare.Compare<bool>(IsDeleted, original.IsDeleted))
				IsDeleted = fresh.IsDeleted;
			if (!bAutoSyncOnly && NeoCompare.Compare<int>(Node_fk, original.Node_fk))
				Node_fk = fresh.Node_fk;
			if (NeoCompare.Compare<int>(Pk, original.Pk))
				Pk = fresh.Pk;
			if (NeoCompare.Compare<long>(Version, original.Version))
				Version = fresh.Version;
		}

		#endregion

		#region Attributes

		/// <summary>
		/// <para>name="createVersion", type="Int64", dbType="BigInt NOT NULL"</para>
		/// </summary>
		[DataMember]
		public long CreateVersion
		{
			get { return _createVersion; }
			private set { SetProperty<long>(ref _createVersion, value, "CreateVersion"); }
		}
		
		/// <summary>
		/// <para>name="graphicView_fk", type="Int32", dbType="Int NOT NULL"</para>
		/// </summary>
		[DataMember]
		public int GraphicView_fk
		{
			// The getter gives GetForeignKey the cached GraphicView along with the key. The setter
			// passes both fields by ref, so writing the key can also change _graphicViewRef.
			get { return GetForeignKey<GraphicView>(ref _graphicView_fk, _graphicViewRef); }
			set { SetForeignKey<GraphicView>(ref _graphicView_fk, value, ref _graphicViewRef, "GraphicView_fk"); }
		}
		
		/// <summary>
		/// <para>name="isDeleted", type="Boolean", dbType="Bit NOT NULL"</para>
		/// </summary>
		[DataMember]
		public bool IsDeleted
		{
			get { return _isDeleted; }
			private set { SetProperty<bool>(ref _isDeleted, value, "IsDeleted"); }
		}
		
		/// <summary>
		/// <para>name="node_fk", type="Int32", dbType="Int NOT NULL"</para>
		/// </summary>
		[DataMember]
		public int Node_fk
		{
			get { return GetForeignKey<Node>(ref _node_fk, _nodeRef); }
			set { SetForeignKey<Node>(ref _node_fk, value, ref _nodeRef, "Node_fk"); }
		}
		
		/// <summary>
		/// <para>name="pk", type="Int32", dbType="Int NOT NULL"</para>
		/// </summary>
		[DataMember]
		public int Pk
		{
			get { return _pk; }
			private set { SetProperty<int>(ref _pk, value, "Pk"); }
		}
		
		/// <summary>
		/// <para>name="version", type="Int64", dbType="BigInt NOT NULL"</para>
		/// </summary>
		[DataMember]
		public long Version
		{
			get { return _version; }
			private set { SetProperty<long>(ref _version, value, "Version"); }
		}

		#endregion

		#region Relations

		/// <summary>
		/// <para>type="GraphicView"</para>
		/// </summary>
		public GraphicView GraphicView
    	{
    		// Has no DataMember, so DataContract serialization carries only GraphicView_fk and
    		// leaves the object out; the getter resolves it from _graphicView_fk.
    		get { return GetReference<GraphicView>(ref _graphicViewRef, _graphicView_fk); }
    		set { SetReference<GraphicView>(ref _graphicViewRef, value, ref _graphicView_fk, "GraphicView"); }
    	}
    	
		/// <summary>
		/// <para>type="Node"</para>
		/// </summary>
		public Node Node
    	{
    		get { return GetReference<Node>(ref _nodeRef, _node_fk); }
    		set { SetReference<Node>(ref _nodeRef, value, ref _node_fk, "Node"); }
    	}
    	
		#endregion

        #region Constructors

        public NodeDefaultObject()
        {
        }

        #endregion
    }
}
