/*
 * Maps one row owned by a Node that points at another record through a table name and an integer
 * key onto a WelnetecEntity subclass. It also holds a LocalType, a Settings string, an IsDeleted
 * flag and two version counters. Only OwnerNode_fk is paired with a cached object and routed
 * through the foreign-key helpers. ReferenceTable and ReferencePK are plain values that no code
 * here resolves. Refresh merges a fresh copy field by field, and the setters for CreateVersion,
 * IsDeleted, Pk and Version are private.
 */
using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace WELNETEC.DataAccessLayer
{
	[DataContract]
	public class NodeReference : WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, IContextEntity, Solrovia.Unison.Abstractions.Interfaces.IDatabaseEntity, Solrovia.Unison.Abstractions.Interfaces.IDatastoreEntity, Solrovia.Unison.Abstractions.Interfaces.INodeReference
	{

		#region Fields

		private long _createVersion;
		private bool _isDeleted;
		private int _localType;
		private int _ownerNode_fk;
		private int _pk;
		private int _referencePK;
		/// <summary>
		/// Both string fields start as string.Empty, so a new instance holds no null for columns
		/// declared NOT NULL.
		/// </summary>
		private string _referenceTable = string.Empty;
		private string _settings = string.Empty;
		private long _version;
		private Node _ownerNodeRef;

		#endregion

		#region Overrides

		protected override int EntityId
		{
			get { return _pk; }
			set { Pk = value; }
		}

		/// <summary>
		/// Both arguments must be non-null NodeReference instances, or the casts throw. A field
		/// takes the fresh value only when NeoCompare.Compare returns true for this entity's value
		/// and the original's. With bAutoSyncOnly true, every field except CreateVersion, Pk and
		/// Version is skipped. For example, ReferenceTable, ReferencePK and Settings all stay as
		/// they are.
		/// </summary>
		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
			NodeReference original = (NodeReference)originalEntity;
			NodeReference fresh = (NodeReference)freshEntity;

			if (NeoCompare.Compare<long>(CreateVersion, original.CreateVersion))
				CreateVersion = fresh.CreateVersion;
			if (!bAutoSyncOnly && NeoCompare.Compare<bool>(IsDeleted, original.IsDeleted))
				IsDeleted = fresh.IsDeleted;
			if (!bAutoSyncOnly && NeoCompare.Compare<int>(LocalType, original.LocalType))
				LocalType = fresh.LocalType;
			if (!bAutoSyncOnly && NeoCompare.Compare<int>(OwnerNode_fk, original.OwnerNode_fk))
				OwnerNode_fk = fresh.OwnerNode_fk;
			if (NeoCompare.Compare<int>(Pk, original.Pk))
				Pk = fresh.Pk;
			if (!bAutoSyncOnly && NeoCompare.Compare<int>(ReferencePK, original.ReferencePK))
				ReferencePK = fresh.ReferencePK;
			if (!bAutoSyncOnly && NeoCompare.Compare(ReferenceTable, original.ReferenceTable))
				ReferenceTable = fresh.ReferenceTable;
			if (!bAutoSyncOnly && NeoCompare.Compare(Settings, original.Settings))
				Settings = fresh.Settings;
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
		/// <para>name="localType", type="Int32", dbType="Int NOT NULL"</para>
		/// </summary>
		[DataMember]
		public int LocalType
		{
			// A plain integer stored through SetProperty, with no related entity behind it.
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
		/// <para>name="referencePK", type="Int32", dbType="Int NOT NULL"</para>
		/// </summary>
		[DataMember]
		public int ReferencePK
		{
			// An ordinary integer, not handled by GetForeignKey. Nothing here checks it against
			// ReferenceTable or loads the row it names.
			get { return _referencePK; }
			set { SetProperty<int>(ref _referencePK, value, "ReferencePK"); }
		}
		
		/// <summary>
		/// <para>name="referenceTable", type="String", dbType="NVarChar(255) NOT NULL"</para>
		/// </summary>
		[DataMember]
		public string ReferenceTable
		{
			// The database column is limited to 255 characters, but this setter does not check the
			// length.
			get { return _referenceTable; }
			set { SetProperty<string>(ref _referenceTable, value, "ReferenceTable"); }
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
    		// Has no DataMember, so serialization carries only OwnerNode_fk. Assigning an object
    		// here hands _ownerNode_fk to SetReference by ref, so the key can change with it.
    		get { return GetReference<Node>(ref _ownerNodeRef, _ownerNode_fk); }
    		set { SetReference<Node>(ref _ownerNodeRef, value, ref _ownerNode_fk, "OwnerNode"); }
    	}
    	
		#endregion

        #region Constructors

        public NodeReference()
        {
        }

        #endregion
    }
}
