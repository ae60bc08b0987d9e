/*
 * Holds the current state of one term on one node, including whether it is active, blocked,
 * undefined or in test mode, the event it raised with its text and value, and which operator, user
 * or person caused it and when. Scalar values sit in private fields behind properties that write
 * through the base class's SetProperty. The relations to event, node, term, operator and user each
 * keep a key field and a cached object field, and both sides pass through base-class helpers.
 * Refresh merges a freshly loaded copy into this instance, using the original copy to choose which
 * values to replace.
 */
namespace WELNETEC.DataAccessLayer
{
	using System;
	using System.Runtime.Serialization;
	using NeoLinq;
	using Solrovia.Unison.Abstractions.Interfaces;

	/// <summary>
	/// Only DataMember properties are serialized, so the state travels with its foreign keys but
	/// without the related Event, Node, Operator, User and Term objects.
	/// </summary>
	[DataContract]
	public class Term_State : WelnetecEntity, INodeLinkEntity, ITerm_State
	{
		#region Private Properties

		/// <summary>
		/// Nullable, so Active can also be null in addition to true and false; Refresh compares it
		/// through the non-generic Compare overload.
		/// </summary>
		private bool? _active;
		private bool _blocked;
		/// <summary>
		/// Cookie and EventText start as empty strings, while _sourcePersonName has no initializer
		/// and starts as null.
		/// </summary>
		private string _cookie = string.Empty;
		private long _createVersion;
		private int _event_fk;
		private string _eventText = string.Empty;
		private int? _eventValue;
		private bool _isDeleted;
		private bool _isUndefined;
		private int? _modePriority;
		private int _node_fk;
		private int _pk;
		private DateTime _sourceDate;
		/// <summary>
		/// The operator and user keys are nullable, so both source references are optional; the
		/// event, node and term keys are plain ints.
		/// </summary>
		private int? _sourceOperator_fk;
		private string _sourcePersonName;
		private int? _sourceUser_fk;
		private bool _sysReset;
		private int _term_fk;
		private bool _testMode;
		private long _version;
		
		/// <summary>
		/// Cached related objects, each paired with the key field of the same name and handled only
		/// through the base-class reference helpers.
		/// </summary>
		private Event _eventRef;
		private Node _nodeRef;
		private Operator _sourceOperatorRef;
		private User _sourceUserRef;
		private Term _termRef;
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
		/// of the current and original values returns true. With bAutoSyncOnly set, only
		/// CreateVersion, Pk and Version are considered and all state, event and source fields keep
		/// their current values. Both arguments are cast to Term_State, so any other entity type
		/// throws InvalidCastException.
		/// </summary>
		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, Boolean bAutoSyncOnly = false)
		{
			var original_ = (Term_State)originalEntity;
			var fresh_ = (Term_State)freshEntity;

            // Active, Cookie, EventText and SourcePersonName use Compare without a type argument,
            // while the other properties name Boolean, Int32, Int64 or DateTime explicitly.
            if ( !bAutoSyncOnly && NeoCompare.Compare(Active, original_.Active))
                Active = fresh_.Active;
            if ( !bAutoSyncOnly && NeoCompare.Compare<Boolean>(Blocked, original_.Blocked))
                Blocked = fresh_.Blocked;
            if ( !bAutoSyncOnly && NeoCompare.Compare(Cookie, original_.Cookie))
                Cookie = fresh_.Cookie;
            // Unguarded by bAutoSyncOnly, so this version column is refreshed on every call.
            if (NeoCompare.Compare<Int64>(CreateVersion, original_.CreateVersion))
                CreateVersion = fresh_.CreateVersion;
            if ( !bAutoSyncOnly && NeoCompare.Compare<Int32>(Event_fk, original_.Event_fk))
                Event_fk = fresh_.Event_fk;
            if ( !bAutoSyncOnly && NeoCompare.Compare(EventText, original_.EventText))
                EventText = fresh_.EventText;
            if ( !bAutoSyncOnly && NeoCompare.Compare<Int32>(EventValue, original_.EventValue))
                EventValue = fresh_.EventValue;
            if ( !bAutoSyncOnly && NeoCompare.Compare<Boolean>(IsDeleted, original_.IsDeleted))
                IsDeleted = fresh_.IsDeleted;
            if ( !bAutoSyncOnly && NeoCompare.Compare<Boolean>(IsUndefined, original_.IsUndefined))
                IsUndefined = fresh_.IsUndefined;
            if ( !bAutoSyncOnly && NeoCompare.Compare<Int32>(ModePriority, original_.ModePriority))
                ModePriority = fresh_.ModePriority;
            if ( !bAutoSyncOnly && NeoCompare.Compare<Int32>(Node_fk, original_.Node_fk))
                Node_fk = fresh_.Node_fk;
            // Pk is refreshed on every call, whatever bAutoSyncOnly is.
            if (NeoCompare.Compare<Int32>(Pk, original_.Pk))
                Pk = fresh_.Pk;
            if ( !bAutoSyncOnly && NeoCompare.Compare<DateTime>(SourceDate, original_.SourceDate))
                SourceDate = fresh_.SourceDate;
            if ( !bAutoSyncOnly && NeoCompare.Compare<Int32>(SourceOperator_fk, original_.SourceOperator_fk))
                SourceOperator_fk = fresh_.SourceOperator_fk;
            if ( !bAutoSyncOnly && NeoCompare.Compare(SourcePersonName, original_.SourcePersonName))
                SourcePersonName = fresh_.SourcePersonName;
            if ( !bAutoSyncOnly && NeoCompare.Compare<Int32>(SourceUser_fk, original_.SourceUser_fk))
                SourceUser_fk = fresh_.SourceUser_fk;
            if ( !bAutoSyncOnly && NeoCompare.Compare<Boolean>(SysReset, original_.SysReset))
                SysReset = fresh_.SysReset;
            if ( !bAutoSyncOnly && NeoCompare.Compare<Int32>(Term_fk, original_.Term_fk))
                Term_fk = fresh_.Term_fk;
            if ( !bAutoSyncOnly && NeoCompare.Compare<Boolean>(TestMode, original_.TestMode))
                TestMode = fresh_.TestMode;
            // Unguarded, so Version is refreshed even in an auto-sync-only pass.
            if (NeoCompare.Compare<Int64>(Version, original_.Version))
                Version = fresh_.Version;
		}
		#endregion

		#region Public Properties

		[DataMember]
		public bool? Active
		{
			get { return _active; }
			set { SetProperty<Boolean>(ref _active, value); }
		}
		
		[DataMember]
		public bool Blocked
		{
			get { return _blocked; }
			set { SetProperty<Boolean>(ref _blocked, value); }
		}
		
		/// <summary>
		/// SetProperty receives whatever string is given, so assigning null replaces the
		/// empty-string default.
		/// </summary>
		[DataMember]
		public string Cookie
		{
			get { return _cookie; }
			set { SetProperty<String>(ref _cookie, value); }
		}
		
		[DataMember]
		public long CreateVersion
		{
			get { return _createVersion; }
			private set { SetProperty<Int64>(ref _createVersion, value); }
		}
		
		[DataMember]
		public int Event_fk
		{
			get { return GetForeignKey<Event>(ref _event_fk, _eventRef); }
			set { SetForeignKey<Event>(ref _event_fk, value, ref _eventRef); }
		}
		
		[DataMember]
		public string EventText
		{
			get { return _eventText; }
			set { SetProperty<String>(ref _eventText, value); }
		}
		
		[DataMember]
		public int? EventValue
		{
			get { return _eventValue; }
			set { SetProperty<Int32>(ref _eventValue, value); }
		}
		
		[DataMember]
		public bool IsDeleted
		{
			get { return _isDeleted; }
			private set { SetProperty<Boolean>(ref _isDeleted, value); }
		}
		
		[DataMember]
		public bool IsUndefined
		{
			get { return _isUndefined; }
			set { SetProperty<Boolean>(ref _isUndefined, value); }
		}
		
		[DataMember]
		public int? ModePriority
		{
			get { return _modePriority; }
			set { SetProperty<Int32>(ref _modePriority, value); }
		}
		
		[DataMember]
		public int Node_fk
		{
			get { return GetForeignKey<Node>(ref _node_fk, _nodeRef); }
			set { SetForeignKey<Node>(ref _node_fk, value, ref _nodeRef); }
		}
		
		[DataMember]
		public int Pk
		{
			get { return _pk; }
			private set { SetProperty<Int32>(ref _pk, value); }
		}
		
		[DataMember]
		public DateTime SourceDate
		{
			get { return _sourceDate; }
			set { SetProperty<DateTime>(ref _sourceDate, value); }
		}
		
		/// <summary>
		/// GetForeignKey and SetForeignKey receive the cached Operator along with the key, so the
		/// key and the object reference are handled together; the same pattern serves
		/// SourceUser_fk, Event_fk, Node_fk and Term_fk.
		/// </summary>
		[DataMember]
		public int? SourceOperator_fk
		{
			get { return GetForeignKey<Operator>(ref _sourceOperator_fk, _sourceOperatorRef); }
			set { SetForeignKey<Operator>(ref _sourceOperator_fk, value, ref _sourceOperatorRef); }
		}
		
		/// <summary>
		/// Not initialized, so this is null until a value is assigned or deserialized.
		/// </summary>
		[DataMember]
		public string SourcePersonName
		{
			get { return _sourcePersonName; }
			set { SetProperty<String>(ref _sourcePersonName, value); }
		}
		
		[DataMember]
		public int? SourceUser_fk
		{
			get { return GetForeignKey<User>(ref _sourceUser_fk, _sourceUserRef); }
			set { SetForeignKey<User>(ref _sourceUser_fk, value, ref _sourceUserRef); }
		}
		
		[DataMember]
		public bool SysReset
		{
			get { return _sysReset; }
			set { SetProperty<Boolean>(ref _sysReset, value); }
		}
		
		[DataMember]
		public int Term_fk
		{
			get { return GetForeignKey<Term>(ref _term_fk, _termRef); }
			set { SetForeignKey<Term>(ref _term_fk, value, ref _termRef); }
		}
		
		[DataMember]
		public bool TestMode
		{
			get { return _testMode; }
			set { SetProperty<Boolean>(ref _testMode, value); }
		}
		
		[DataMember]
		public long Version
		{
			get { return _version; }
			private set { SetProperty<Int64>(ref _version, value); }
		}
		

		/// <summary>
		/// Navigation counterpart of Event_fk: GetReference receives the cached object and the key,
		/// and SetReference updates the cache and the key field by reference.
		/// </summary>
		public Event Event
		{
			get { return GetReference<Event>(ref _eventRef, _event_fk); }
			set { SetReference<Event>(ref _eventRef, value, ref _event_fk); }
		}
		
		public Node Node
		{
			get { return GetReference<Node>(ref _nodeRef, _node_fk); }
			set { SetReference<Node>(ref _nodeRef, value, ref _node_fk); }
		}
		
		/// <summary>
		/// Returns the operator recorded for this state change, looked up through the nullable
		/// SourceOperator_fk.
		/// </summary>
		public Operator SourceOperator
		{
			get { return GetReference<Operator>(ref _sourceOperatorRef, _sourceOperator_fk); }
			set { SetReference<Operator>(ref _sourceOperatorRef, value, ref _sourceOperator_fk); }
		}
		
		public User SourceUser
		{
			get { return GetReference<User>(ref _sourceUserRef, _sourceUser_fk); }
			set { SetReference<User>(ref _sourceUserRef, value, ref _sourceUser_fk); }
		}
		
		public Term Term
		{
			get { return GetReference<Term>(ref _termRef, _term_fk); }
			set { SetReference<Term>(ref _termRef, value, ref _term_fk); }
		}
		#endregion
	} 
} 
