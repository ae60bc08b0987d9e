/*
 * Maps one row tying a Method to a NodeType onto a WelnetecEntity subclass. It adds a comparator
 * and an integer constant, an optional control Event key, an IsDeleted flag and two version
 * counters. Each of the three foreign keys is held as an integer plus a cached object, handled
 * through the base helpers. OperatorGroupMethods exposes dependent rows through the base
 * GetCollection. Refresh merges a fresh copy into this instance, and CreateVersion, IsDeleted, Pk
 * and Version keep private setters.
 */
using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace WELNETEC.DataAccessLayer
{
	[DataContract]
	public class NodeTypeMethod : WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, IContextEntity, Solrovia.Unison.Abstractions.Interfaces.IDatabaseEntity, Solrovia.Unison.Abstractions.Interfaces.IDatastoreEntity, Solrovia.Unison.Abstractions.Interfaces.INodeTypeMethod
	{

		#region Fields

		/// <summary>
		/// Held as the enum type while the column is a SmallInt.
		/// </summary>
		private Solrovia.Unison.Abstractions.Enums.TermComparator _comparator;
		private int _constant;
		/// <summary>
		/// The only nullable key in this class; it starts as null, matching the Int NULL column, so
		/// a new instance has no control event.
		/// </summary>
		private int? _controlEvent_fk = null;
		private long _createVersion;
		private bool _isDeleted;
		private int _method_fk;
		private int _nodeType_fk;
		private int _pk;
		private long _version;
		private Event _controlEventRef;
		private Method _methodRef;
		private NodeType _nodeTypeRef;

		#endregion

		#region Overrides

		protected override int EntityId
		{
			get { return _pk; }
			set { Pk = value; }
		}

		/// <summary>
		/// Both arguments must be non-null NodeTypeMethod instances, or the casts throw. A field is
		/// replaced from fresh only when NeoCompare.Compare returns true for its current and
		/// original values. When bAutoSyncOnly is true, Comparator, Constant, ControlEvent_fk,
		/// IsDeleted, Method_fk and NodeType_fk keep their values. Only CreateVersion, Pk and
		/// Version are refreshed.
		/// </summary>
		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
			NodeTypeMethod original = (NodeTypeMethod)originalEntity;
			NodeTypeMethod fresh = (NodeTypeMethod)freshEntity;

			if (!bAutoSyncOnly && NeoCompare.Compare<Solrovia.Unison.Abstractions.Enums.TermComparator>(Comparator, original.Comparator))
				Comparator = fresh.Comparator;
			if (!bAutoSyncOnly && NeoCompare.Compare<int>(Constant, original.Constant))
				Constant = fresh.Constant;
			if (!bAutoSyncOnly && NeoCompare.Compare<int>(ControlEvent_fk, original.ControlEvent_fk))
				ControlEvent_fk = fresh.ControlEvent_fk;
			if (NeoCompare.Compare<long>(CreateVersion, original.CreateVersion))
				CreateVersion = fresh.CreateVersion;
			if (!bAutoSyncOnly && NeoCompare.Compare<bool>(IsDeleted, original.IsDeleted))
				IsDeleted = fresh.IsDeleted;
			if (!bAutoSyncOnly && NeoCompare.Compare<int>(Method_fk, original.Method_fk))
				Method_fk = fresh.Method_fk;
			if (!bAutoSyncOnly && NeoCompare.Compare<int>(NodeType_fk, original.NodeType_fk))
				NodeType_fk = fresh.NodeType_fk;
			if (NeoCompare.Compare<int>(Pk, original.Pk))
				Pk = fresh.Pk;
			if (NeoCompare.Compare<long>(Version, original.Version))
				Version = fresh.Version;
		}

		#endregion

		#region Attributes
		
		/// <summary>
		/// <para>name="comparator", type="TermComparator", dbType="SmallInt NOT NULL"</para>
		/// </summary>
		[DataMember]
		public Solrovia.Unison.Abstractions.Enums.TermComparator Comparator
		{
			get { return _comparator; }
			set { SetProperty<Solrovia.Unison.Abstractions.Enums.TermComparator>(ref _comparator, value, "Comparator"); }
		}
		
		/// <summary>
		/// <para>name="constant", type="Int32", dbType="Int NOT NULL"</para>
		/// </summary>
		[DataMember]
		public int Constant
		{
			get { return _constant; }
			set { SetProperty<int>(ref _constant, value, "Constant"); }
		}
		
		/// <summary>
		/// <para>name="controlEvent_fk", type="Nullable&lt;Int32&gt;", dbType="Int NULL"</para>
		/// </summary>
		[DataMember]
		public int? ControlEvent_fk
		{
			// Passes the nullable field by ref to the same generic helpers the required keys use,
			// with the cached Event as its pair.
			get { return GetForeignKey<Event>(ref _controlEvent_fk, _controlEventRef); }
			set { SetForeignKey<Event>(ref _controlEvent_fk, value, ref _controlEventRef, "ControlEvent_fk"); }
		}
		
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
		/// <para>name="method_fk", type="Int32", dbType="Int NOT NULL"</para>
		/// </summary>
		[DataMember]
		public int Method_fk
		{
			get { return GetForeignKey<Method>(ref _method_fk, _methodRef); }
			set { SetForeignKey<Method>(ref _method_fk, value, ref _methodRef, "Method_fk"); }
		}
		
		/// <summary>
		/// <para>name="nodeType_fk", type="Int32", dbType="Int NOT NULL"</para>
		/// </summary>
		[DataMember]
		public int NodeType_fk
		{
			get { return GetForeignKey<NodeType>(ref _nodeType_fk, _nodeTypeRef); }
			set { SetForeignKey<NodeType>(ref _nodeType_fk, value, ref _nodeTypeRef, "NodeType_fk"); }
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
		/// <para>type="Event"</para>
		/// </summary>
		public Event ControlEvent
    	{
    		// Resolves the Event from the nullable _controlEvent_fk. Assigning here passes that
    		// field by ref, so the key can change along with the cached Event.
    		get { return GetReference<Event>(ref _controlEventRef, _controlEvent_fk); }
    		set { SetReference<Event>(ref _controlEventRef, value, ref _controlEvent_fk, "ControlEvent"); }
    	}
    	
		/// <summary>
		/// <para>type="Method"</para>
		/// </summary>
		public Method Method
    	{
    		// Has no DataMember, so only Method_fk is serialized and the object is looked up again
    		// from the key.
    		get { return GetReference<Method>(ref _methodRef, _method_fk); }
    		set { SetReference<Method>(ref _methodRef, value, ref _method_fk, "Method"); }
    	}
    	
		/// <summary>
		/// <para>type="NodeType"</para>
		/// </summary>
		public NodeType NodeType
    	{
    		get { return GetReference<NodeType>(ref _nodeTypeRef, _nodeType_fk); }
    		set { SetReference<NodeType>(ref _nodeTypeRef, value, ref _nodeType_fk, "NodeType"); }
    	}
    	
		/// <summary>
		/// <para>type="OperatorGroupMethod", relation="nodeTypeMethod_fk // pk"</para>
		/// </summary>
		[IgnoreDataMember]
		public NeoEntityCollection<OperatorGroupMethod> OperatorGroupMethods
		{
			// Has no setter, so callers can reach the collection returned by GetCollection but
			// cannot replace it.
			get { return GetCollection<OperatorGroupMethod>(o => o.NodeTypeMethod_fk); }
		}
		#endregion

        #region Constructors

        /// <summary>
        /// Fields keep their initializers: numbers start at zero, ControlEvent_fk is null and all
        /// cached references are null.
        /// </summary>
        public NodeTypeMethod()
        {
        }

        #endregion
    }
}
