/*
 * Maps one row that stores a string Value for a Node against a NodeTypeParamDesc onto a
 * WelnetecEntity subclass, with an IsDeleted flag and two version counters. Each of the two
 * foreign keys is held as an integer plus a cached object, and both the key property and the
 * reference property pass that pair to the base helpers. Refresh merges a fresh copy into this
 * instance field by field. Value and the two keys have public setters; CreateVersion, IsDeleted,
 * Pk and Version can only be written from inside the class.
 */
using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace WELNETEC.DataAccessLayer
{
	[DataContract]
	public class NodeParam : WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, IContextEntity, Solrovia.Unison.Abstractions.Interfaces.IDatabaseEntity, Solrovia.Unison.Abstractions.Interfaces.IDatastoreEntity, Solrovia.Unison.Abstractions.Interfaces.INodeParam
	{

		#region Fields

		private long _createVersion;
		private bool _isDeleted;
		private int _node_fk;
		private int _nodeTypeParamDesc_fk;
		private int _pk;
		/// <summary>
		/// Starts as string.Empty rather than null, so a newly constructed instance already has a
		/// value for the NOT NULL column.
		/// </summary>
		private string _value = string.Empty;
		private long _version;
		private Node _nodeRef;
		private NodeTypeParamDesc _nodeTypeParamDescRef;

		#endregion

		#region Overrides

		protected override int EntityId
		{
			get { return _pk; }
			set { Pk = value; }
		}

		/// <summary>
		/// Both arguments must be non-null NodeParam instances, or the casts throw. Each field is
		/// overwritten from fresh only when NeoCompare.Compare returns true for the current and
		/// original values. With bAutoSyncOnly true, only CreateVersion, Pk and Version can change,
		/// so a Value edited on this instance survives even if fresh carries another string.
		/// </summary>
		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
			NodeParam original = (NodeParam)originalEntity;
			NodeParam fresh = (NodeParam)freshEntity;

			if (NeoCompare.Compare<long>(CreateVersion, original.CreateVersion))
				CreateVersion = fresh.CreateVersion;
			if (!bAutoSyncOnly && NeoCompare.Compare<bool>(IsDeleted, original.IsDeleted))
				IsDeleted = fresh.IsDeleted;
			if (!bAutoSyncOnly && NeoCompare.Compare<int>(Node_fk, original.Node_fk))
				Node_fk = fresh.Node_fk;
			if (!bAutoSyncOnly && NeoCompare.Compare<int>(NodeTypeParamDesc_fk, original.NodeTypeParamDesc_fk))
				NodeTypeParamDesc_fk = fresh.NodeTypeParamDesc_fk;
			if (NeoCompare.Compare<int>(Pk, original.Pk))
				Pk = fresh.Pk;
			// Uses the non-generic Compare overload because Value is a string, while the other
			// fields go through Compare with an explicit type argument.
			if (!bAutoSyncOnly && NeoCompare.Compare(Value, original.Value))
				Value = fresh.Value;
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
			// The setter receives _node_fk and _nodeRef by ref, so SetForeignKey can update the
			// cached Node in the same call as the key.
			get { return GetForeignKey<Node>(ref _node_fk, _nodeRef); }
			set { SetForeignKey<Node>(ref _node_fk, value, ref _nodeRef, "Node_fk"); }
		}
		
		/// <summary>
		/// <para>name="nodeTypeParamDesc_fk", type="Int32", dbType="Int NOT NULL"</para>
		/// </summary>
		[DataMember]
		public int NodeTypeParamDesc_fk
		{
			get { return GetForeignKey<NodeTypeParamDesc>(ref _nodeTypeParamDesc_fk, _nodeTypeParamDescRef); }
			set { SetForeignKey<NodeTypeParamDesc>(ref _nodeTypeParamDesc_fk, value, ref _nodeTypeParamDescRef, "NodeTypeParamDesc_fk"); }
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
		/// <para>name="value", type="String", dbType="NVarChar(Max) NOT NULL"</para>
		/// </summary>
		[DataMember]
		public string Value
		{
			// Has a public setter, unlike the version, flag and primary-key properties, so callers
			// can edit it directly.
			get { return _value; }
			set { SetProperty<string>(ref _value, value, "Value"); }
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
		/// <para>type="Node"</para>
		/// </summary>
		public Node Node
    	{
    		// Carries no DataMember, so only Node_fk crosses DataContract serialization; after
    		// that, this getter resolves the object from the key.
    		get { return GetReference<Node>(ref _nodeRef, _node_fk); }
    		set { SetReference<Node>(ref _nodeRef, value, ref _node_fk, "Node"); }
    	}
    	
		/// <summary>
		/// <para>type="NodeTypeParamDesc"</para>
		/// </summary>
		public NodeTypeParamDesc NodeTypeParamDesc
    	{
    		get { return GetReference<NodeTypeParamDesc>(ref _nodeTypeParamDescRef, _nodeTypeParamDesc_fk); }
    		set { SetReference<NodeTypeParamDesc>(ref _nodeTypeParamDescRef, value, ref _nodeTypeParamDesc_fk, "NodeTypeParamDesc"); }
    	}
    	
		#endregion

        #region Constructors

        public NodeParam()
        {
        }

        #endregion
    }
}
