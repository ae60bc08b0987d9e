/*
 * Maps one row linking a NodeType to an Event by integer keys onto a WelnetecEntity subclass, with
 * an IsDeleted flag and two version counters. Each key is stored as an integer and a cached
 * object, and the key and reference properties hand both halves to the base helpers. Refresh
 * merges a fresh copy into this instance. The setters for CreateVersion, IsDeleted, Pk and Version
 * are private, so only code in this class writes them.
 */
using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace WELNETEC.DataAccessLayer
{
	[DataContract]
	public class NodeTypeEvent : WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, IContextEntity, Solrovia.Unison.Abstractions.Interfaces.IDatabaseEntity, Solrovia.Unison.Abstractions.Interfaces.IDatastoreEntity, Solrovia.Unison.Abstractions.Interfaces.INodeTypeEvent
	{

		#region Fields

		private long _createVersion;
		private int _event_fk;
		private bool _isDeleted;
		private int _nodeType_fk;
		private int _pk;
		private long _version;
		/// <summary>
		/// These caches are not serialized; only the paired _fk integers travel as DataMember
		/// values.
		/// </summary>
		private Event _eventRef;
		private NodeType _nodeTypeRef;

		#endregion

		#region Overrides

		/// <summary>
		/// The setter routes through Pk rather than assigning _pk, so the change passes through
		/// SetProperty.
		/// </summary>
		protected override int EntityId
		{
			get { return _pk; }
			set { Pk = value; }
		}

		/// <summary>
		/// Both arguments must be non-null NodeTypeEvent instances, or the casts throw. A field
		/// takes the fresh value only when NeoCompare.Compare returns true for this entity's value
		/// and the original's. When bAutoSyncOnly is true, Event_fk, IsDeleted and NodeType_fk are
		/// skipped, and only CreateVersion, Pk and Version are refreshed.
		/// </summary>
		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
			NodeTypeEvent original = (NodeTypeEvent)originalEntity;
			NodeTypeEvent fresh = (NodeTypeEvent)freshEntity;

			if (NeoCompare.Compare<long>(CreateVersion, original.CreateVersion))
				CreateVersion = fresh.CreateVersion;
			if (!bAutoSyncOnly && NeoCompare.Compare<int>(Event_fk, original.Event_fk))
				Event_fk = fresh.Event_fk;
			if (!bAutoSyncOnly && NeoCompare.Compare<bool>(IsDeleted, original.IsDeleted))
				IsDeleted = fresh.IsDeleted;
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
		/// <para>name="createVersion", type="Int64", dbType="BigInt NOT NULL"</para>
		/// </summary>
		[DataMember]
		public long CreateVersion
		{
			get { return _createVersion; }
			private set { SetProperty<long>(ref _createVersion, value, "CreateVersion"); }
		}
		
		/// <summary>
		/// <para>name="event_fk", type="Int32", dbType="Int NOT NULL"</para>
		/// </summary>
		[DataMember]
		public int Event_fk
		{
			// GetForeignKey receives the cached Event as well as the key. The setter passes both
			// fields by ref, so a new key can also reset _eventRef.
			get { return GetForeignKey<Event>(ref _event_fk, _eventRef); }
			set { SetForeignKey<Event>(ref _event_fk, value, ref _eventRef, "Event_fk"); }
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
		public Event Event
    	{
    		// The setter passes _event_fk by ref, so assigning an Event can rewrite the key that
    		// Event_fk returns.
    		get { return GetReference<Event>(ref _eventRef, _event_fk); }
    		set { SetReference<Event>(ref _eventRef, value, ref _event_fk, "Event"); }
    	}
    	
		/// <summary>
		/// <para>type="NodeType"</para>
		/// </summary>
		public NodeType NodeType
    	{
    		get { return GetReference<NodeType>(ref _nodeTypeRef, _nodeType_fk); }
    		set { SetReference<NodeType>(ref _nodeTypeRef, value, ref _nodeType_fk, "NodeType"); }
    	}
    	
		#endregion

        #region Constructors

        public NodeTypeEvent()
        {
        }

        #endregion
    }
}
