/*
 * Maps one directed link between two Nodes, an owner and a target, onto a WelnetecEntity subclass,
 * together with a GlobalType enum, a LocalType integer, a Settings string, an IsDeleted flag and
 * two version counters. The two Node keys each have their own integer field and cached object, so
 * owner and target are tracked separately even when both point at the same Node. The key and
 * reference properties pass each pair to the base helpers. Refresh merges a fresh copy into this
 * instance. CreateVersion, IsDeleted, Pk and Version can only be written from inside the class.
 */
using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace WELNETEC.DataAccessLayer
{
	[DataContract]
	public class NodeRelation : WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, IContextEntity, Solrovia.Unison.Abstractions.Interfaces.IDatabaseEntity, Solrovia.Unison.Abstractions.Interfaces.IDatastoreEntity, Solrovia.Unison.Abstractions.Interfaces.INodeRelation
	{

		#region Fields

		private long _createVersion;
		/// <summary>
		/// Held as the enum type in memory while the column is a SmallInt, so every enum value must
		/// fit that column.
		/// </summary>
		private Solrovia.Unison.Abstractions.Enums.RelationGlobalType _globalType;
		private bool _isDeleted;
		private int _localType;
		private int _ownerNode_fk;
		private int _pk;
		private string _settings = string.Empty;
		private int _targetNode_fk;
		private long _version;
		/// <summary>
		/// There are two separate caches of the same type, and each one is paired with its own key
		/// field; _ownerNodeRef pairs with _ownerNode_fk and _targetNodeRef with _targetNode_fk.
		/// </summary>
		private Node _ownerNodeRef;
		private Node _targetNodeRef;

		#endregion

		#region Overrides

		/// <summary>
		/// Writes go through the private Pk setter, so the id change runs through SetProperty.
		/// </summary>
		protected override int EntityId
		{
			get { return _pk; }
			set { Pk = value; }
		}

		/// <summary>
		/// Both arguments must be non-null NodeRelation instances, or the casts throw. A field is
		/// replaced from fresh only when NeoCompare.Compare returns true for its current and
		/// original values. When bAutoSyncOnly is true, GlobalType, IsDeleted, LocalType, both node
		/// keys and Settings are left alone, and only CreateVersion, Pk and Version can change.
		/// </summary>
		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
			NodeRelation original = (NodeRelation)originalEntity;
			NodeRelation fresh = (NodeRelation)freshEntity;

			if (NeoCompare.Compare<long>(CreateVersion, original.CreateVersion))
				CreateVersion = fresh.CreateVersion;
			if (!bAutoSyncOnly && NeoCompare.Compare<Solrovia.Unison.Abstractions.Enums.RelationGlobalType>(GlobalType, original.GlobalType))
				GlobalType = fresh.GlobalType;
			if (!bAutoSyncOnly && NeoCompare.Compare<bool>(IsDeleted, original.IsDeleted))
				IsDeleted = fresh.IsDeleted;
			if (!bAutoSyncOnly && NeoCompare.Compare<int>(LocalType, original.LocalType))
				LocalType = fresh.LocalType;
			if (!bAutoSyncOnly && NeoCompare.Compare<int>(OwnerNode_fk, original.OwnerNode_fk))
				OwnerNode_fk = fresh.OwnerNode_fk;
			if (NeoCompare.Compare<int>(Pk, original.Pk))
				Pk = fresh.Pk;
			if (!bAutoSyncOnly && NeoCompare.Compare(Settings, original.Settings))
				Settings = fresh.Settings;
			if (!bAutoSyncOnly && NeoCompare.Compare<int>(TargetNode_fk, original.TargetNode_fk))
				TargetNode_fk = fresh.TargetNode_fk;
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
		/// <para>name="globalType", type="RelationGlobalType", dbType="SmallInt NOT NULL"</para>
		/// </summary>
		[DataMember]
		public Solrovia.Unison.Abstractions.Enums.RelationGlobalType GlobalType
		{
			// Public setter; an assigned value goes through SetProperty under the name GlobalType.
			get { return _globalType; }
			set { SetProperty<Solrovia.Unison.Abstractions.Enums.RelationGlobalType>(ref _globalType, value, "GlobalType"); }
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
		/// <para>name="localType", type="Int32", dbType="Int NOT NULL"</para>
		/// </summary>
		[DataMember]
		public int LocalType
		{
			get { return _localType; }
			set { SetProperty<int>(ref _localType, value, "LocalType"); }
		}

		/// <summary>
		/// <para>name="ownerNode_fk", type="Int32", dbType="Int NOT NULL"</para>
		/// </summary>
		[DataMember]
		public int OwnerNode_fk
		{
			get { return GetForeignKey<Node>(ref _ownerNode_fk, _ownerNodeRef); }
			set { SetForeignKey<Node>(ref _ownerNode_fk, value, ref _ownerNodeRef, "OwnerNode_fk"); }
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
		/// <para>name="settings", type="String", dbType="NVarChar(Max) NOT NULL"</para>
		/// </summary>
		[DataMember]
		public string Settings
		{
			get { return _settings; }
			set { SetProperty<string>(ref _settings, value, "Settings"); }
		}
		
		/// <summary>
		/// <para>name="targetNode_fk", type="Int32", dbType="Int NOT NULL"</para>
		/// </summary>
		[DataMember]
		public int TargetNode_fk
		{
			// Uses its own field pair, _targetNode_fk and _targetNodeRef, so changing the target
			// never touches the owner's key or cache.
			get { return GetForeignKey<Node>(ref _targetNode_fk, _targetNodeRef); }
			set { SetForeignKey<Node>(ref _targetNode_fk, value, ref _targetNodeRef, "TargetNode_fk"); }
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
		public Node OwnerNode
    	{
    		// Neither navigation property has DataMember, so only the two integer keys are
    		// serialized. On the receiving side each getter resolves its Node from its own key
    		// field.
    		get { return GetReference<Node>(ref _ownerNodeRef, _ownerNode_fk); }
    		set { SetReference<Node>(ref _ownerNodeRef, value, ref _ownerNode_fk, "OwnerNode"); }
    	}
    	
		/// <summary>
		/// <para>type="Node"</para>
		/// </summary>
		public Node TargetNode
    	{
    		get { return GetReference<Node>(ref _targetNodeRef, _targetNode_fk); }
    		set { SetReference<Node>(ref _targetNodeRef, value, ref _targetNode_fk, "TargetNode"); }
    	}
    	
		#endregion

        #region Constructors

        public NodeRelation()
        {
        }

        #endregion
    }
}
