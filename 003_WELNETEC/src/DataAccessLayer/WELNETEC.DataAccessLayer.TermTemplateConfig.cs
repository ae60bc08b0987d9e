/*
 * Holds one configuration row that ties a term template to an event, a node type and an optional
 * alarm type, with comparator, constant, delay, priority and display settings. Scalar values sit
 * in private fields behind properties that write through the base class's SetProperty. Each
 * relation keeps a key field and a cached object field, and both the key property and the object
 * property pass the pair to base-class helpers. Refresh merges a freshly loaded copy into this
 * instance property by property, using the original copy to choose which values to replace.
 */
namespace WELNETEC.DataAccessLayer
{
	using System;
	using System.Runtime.Serialization;
	using NeoLinq;
	using Solrovia.Unison.Abstractions.Interfaces;
	using Solrovia.Unison.Abstractions.Enums;

	/// <summary>
	/// Only members marked DataMember are serialized by the data contract serializer, so the key
	/// and scalar properties travel while the AlarmType, Event, NodeType and TermTemplate object
	/// properties do not.
	/// </summary>
	[DataContract]
	public class TermTemplateConfig : WelnetecEntity, ITermProperties, ITermTemplateConfig
	{
		#region Private Properties

		/// <summary>
		/// Nullable, so the alarm type relation may be absent, unlike the event, node type and term
		/// template keys, which are plain ints.
		/// </summary>
		private int? _alarmType_fk;
		private TermComparator _comparator;
		private int _constant;
		private long _createVersion;
		private int _decDelay;
		private int _event_fk;
		private int _incDelay;
		private bool _isDeleted;
		private bool _log;
		private int _nodeType_fk;
		private int _pk;
		private int? _priority;
		private bool _showInGraphics;
		private bool _showInMap;
		private int? _symbolID;
		private int _termTemplate_fk;
		private long _version;
		
		/// <summary>
		/// Cached related objects, each paired with the key field of the same name; neither half of
		/// a pair is written directly anywhere else in this class.
		/// </summary>
		private AlarmType _alarmTypeRef;
		private Event _eventRef;
		private NodeType _nodeTypeRef;
		private TermTemplate _termTemplateRef;
		#endregion

		#region IWelnetecEntity Implementation

		/// <summary>
		/// The base class sees the primary key through this property, and setting it writes Pk
		/// through its private setter.
		/// </summary>
		protected override Int32 EntityId
		{
			get
			{
                return Pk;
			}
			set
			{
                Pk = value;
			}
		}

		/// <summary>
		/// For each property, the fresh value replaces the current one only when NeoCompare.Compare
		/// of the current and original values returns true. CreateVersion, Pk and Version are
		/// checked on every call; all other properties are skipped when bAutoSyncOnly is true. Both
		/// entity arguments are cast to TermTemplateConfig, so passing another entity type throws
		/// InvalidCastException.
		/// </summary>
		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, Boolean bAutoSyncOnly = false)
		{
			var original_ = (TermTemplateConfig)originalEntity;
			var fresh_ = (TermTemplateConfig)freshEntity;

            if ( !bAutoSyncOnly && NeoCompare.Compare<Int32>(AlarmType_fk, original_.AlarmType_fk))
                AlarmType_fk = fresh_.AlarmType_fk;
            if ( !bAutoSyncOnly && NeoCompare.Compare<TermComparator>(Comparator, original_.Comparator))
                Comparator = fresh_.Comparator;
            if ( !bAutoSyncOnly && NeoCompare.Compare<Int32>(Constant, original_.Constant))
                Constant = fresh_.Constant;
            // No bAutoSyncOnly guard here, so this version column is synced even in an
            // auto-sync-only refresh; Pk and Version follow the same rule.
            if (NeoCompare.Compare<Int64>(CreateVersion, original_.CreateVersion))
                CreateVersion = fresh_.CreateVersion;
            if ( !bAutoSyncOnly && NeoCompare.Compare<Int32>(DecDelay, original_.DecDelay))
                DecDelay = fresh_.DecDelay;
            if ( !bAutoSyncOnly && NeoCompare.Compare<Int32>(Event_fk, original_.Event_fk))
                Event_fk = fresh_.Event_fk;
            if ( !bAutoSyncOnly && NeoCompare.Compare<Int32>(IncDelay, original_.IncDelay))
                IncDelay = fresh_.IncDelay;
            if ( !bAutoSyncOnly && NeoCompare.Compare<Boolean>(IsDeleted, original_.IsDeleted))
                IsDeleted = fresh_.IsDeleted;
            if ( !bAutoSyncOnly && NeoCompare.Compare<Boolean>(Log, original_.Log))
                Log = fresh_.Log;
            if ( !bAutoSyncOnly && NeoCompare.Compare<Int32>(NodeType_fk, original_.NodeType_fk))
                NodeType_fk = fresh_.NodeType_fk;
            if (NeoCompare.Compare<Int32>(Pk, original_.Pk))
                Pk = fresh_.Pk;
            if ( !bAutoSyncOnly && NeoCompare.Compare<Int32>(Priority, original_.Priority))
                Priority = fresh_.Priority;
            if ( !bAutoSyncOnly && NeoCompare.Compare<Boolean>(ShowInGraphics, original_.ShowInGraphics))
                ShowInGraphics = fresh_.ShowInGraphics;
            if ( !bAutoSyncOnly && NeoCompare.Compare<Boolean>(ShowInMap, original_.ShowInMap))
                ShowInMap = fresh_.ShowInMap;
            if ( !bAutoSyncOnly && NeoCompare.Compare<Int32>(SymbolID, original_.SymbolID))
                SymbolID = fresh_.SymbolID;
            if ( !bAutoSyncOnly && NeoCompare.Compare<Int32>(TermTemplate_fk, original_.TermTemplate_fk))
                TermTemplate_fk = fresh_.TermTemplate_fk;
            if (NeoCompare.Compare<Int64>(Version, original_.Version))
                Version = fresh_.Version;
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Reads and writes go through GetForeignKey and SetForeignKey with the cached AlarmType,
		/// so the key and the object reference are handled together.
		/// </summary>
		[DataMember]
		public int? AlarmType_fk
		{
			get { return GetForeignKey<AlarmType>(ref _alarmType_fk, _alarmTypeRef); }
			set { SetForeignKey<AlarmType>(ref _alarmType_fk, value, ref _alarmTypeRef); }
		}
		
		[DataMember]
		public TermComparator Comparator
		{
			get { return _comparator; }
			set { SetProperty<TermComparator>(ref _comparator, value); }
		}
		
		[DataMember]
		public int Constant
		{
			get { return _constant; }
			set { SetProperty<Int32>(ref _constant, value); }
		}
		
		/// <summary>
		/// The setter is private; within this class only Refresh writes CreateVersion, as it does
		/// Version.
		/// </summary>
		[DataMember]
		public long CreateVersion
		{
			get { return _createVersion; }
			private set { SetProperty<Int64>(ref _createVersion, value); }
		}
		
		[DataMember]
		public int DecDelay
		{
			get { return _decDelay; }
			set { SetProperty<Int32>(ref _decDelay, value); }
		}
		
		[DataMember]
		public int Event_fk
		{
			get { return GetForeignKey<Event>(ref _event_fk, _eventRef); }
			set { SetForeignKey<Event>(ref _event_fk, value, ref _eventRef); }
		}
		
		[DataMember]
		public int IncDelay
		{
			get { return _incDelay; }
			set { SetProperty<Int32>(ref _incDelay, value); }
		}
		
		/// <summary>
		/// Private setter: callers cannot mark the row deleted through this property, and within
		/// this class only Refresh changes the flag.
		/// </summary>
		[DataMember]
		public bool IsDeleted
		{
			get { return _isDeleted; }
			private set { SetProperty<Boolean>(ref _isDeleted, value); }
		}
		
		[DataMember]
		public bool Log
		{
			get { return _log; }
			set { SetProperty<Boolean>(ref _log, value); }
		}
		
		[DataMember]
		public int NodeType_fk
		{
			get { return GetForeignKey<NodeType>(ref _nodeType_fk, _nodeTypeRef); }
			set { SetForeignKey<NodeType>(ref _nodeType_fk, value, ref _nodeTypeRef); }
		}
		
		[DataMember]
		public int Pk
		{
			get { return _pk; }
			private set { SetProperty<Int32>(ref _pk, value); }
		}
		
		[DataMember]
		public int? Priority
		{
			get { return _priority; }
			set { SetProperty<Int32>(ref _priority, value); }
		}
		
		[DataMember]
		public bool ShowInGraphics
		{
			get { return _showInGraphics; }
			set { SetProperty<Boolean>(ref _showInGraphics, value); }
		}
		
		[DataMember]
		public bool ShowInMap
		{
			get { return _showInMap; }
			set { SetProperty<Boolean>(ref _showInMap, value); }
		}
		
		[DataMember]
		public int? SymbolID
		{
			get { return _symbolID; }
			set { SetProperty<Int32>(ref _symbolID, value); }
		}
		
		[DataMember]
		public int TermTemplate_fk
		{
			get { return GetForeignKey<TermTemplate>(ref _termTemplate_fk, _termTemplateRef); }
			set { SetForeignKey<TermTemplate>(ref _termTemplate_fk, value, ref _termTemplateRef); }
		}
		
		[DataMember]
		public long Version
		{
			get { return _version; }
			private set { SetProperty<Int64>(ref _version, value); }
		}
		

		/// <summary>
		/// Navigation counterpart of AlarmType_fk: GetReference receives the cached object and the
		/// key, and SetReference updates the cache and the key field by reference.
		/// </summary>
		public AlarmType AlarmType
		{
			get { return GetReference<AlarmType>(ref _alarmTypeRef, _alarmType_fk); }
			set { SetReference<AlarmType>(ref _alarmTypeRef, value, ref _alarmType_fk); }
		}
		
		public Event Event
		{
			get { return GetReference<Event>(ref _eventRef, _event_fk); }
			set { SetReference<Event>(ref _eventRef, value, ref _event_fk); }
		}
		
		public NodeType NodeType
		{
			get { return GetReference<NodeType>(ref _nodeTypeRef, _nodeType_fk); }
			set { SetReference<NodeType>(ref _nodeTypeRef, value, ref _nodeType_fk); }
		}
		
		public TermTemplate TermTemplate
		{
			get { return GetReference<TermTemplate>(ref _termTemplateRef, _termTemplate_fk); }
			set { SetReference<TermTemplate>(ref _termTemplateRef, value, ref _termTemplate_fk); }
		}
		#endregion
	} 
} 
