/*
 * Holds one term row as a change-tracked entity: scalar settings go through SetProperty, and four
 * key fields each pair with a cached related object (AlarmType, Event, TermExpression, Node)
 * through GetForeignKey/GetReference. Seven child collections come from GetCollection, each
 * defined by a key on the child type that points back at this term. Refresh merges another copy of
 * the row into this one by comparing each property against an original snapshot. EntityId exposes
 * Pk to the base class so it can read and assign the identity even though the Pk setter is
 * private.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Linq.Expressions;
using NeoLinq;
using Solrovia.Unison.Abstractions.Enums;
using F=Solrovia.Unison.Abstractions.Extensions.FieldExtension;
using C=Solrovia.Unison.Abstractions;
using I=Solrovia.Unison.Abstractions.Interfaces;
namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// Only members marked DataMember join data-contract serialization, so the related-object
    /// properties such as Node and Event, which carry no attribute, travel only as their _fk key
    /// values.
    /// </summary>
    [DataContract]
    public class Term : WelnetecEntity, ITermProperties, INodeLinkEntity, I.ITerm
    {
        [IgnoreDataMember]
		public NeoEntityCollection<Alarm> Alarms
		{
			// The collection is defined from the child side: GetCollection gets a selector for
			// Alarm.Term_fk, so its members are whichever alarms point at this term, not a list
			// stored on the term.
			get { return GetCollection<Alarm>(o => o.Term_fk); }
		}

        [IgnoreDataMember]
		public NeoEntityCollection<AlarmTypeLimit> AlarmTypeLimits
		{
			get { return GetCollection<AlarmTypeLimit>(o => o.Term_fk); }
		}

        [IgnoreDataMember]
		public NeoEntityCollection<AutoAction> LimitTermAutoActions
		{
			// AutoAction has two separate keys that can point at a term, so the same term is
			// reachable both as a limit term here and as a trigger term in TriggerTermAutoActions,
			// and one action whose keys both point at this term shows up in both collections.
			get { return GetCollection<AutoAction>(o => o.LimitTerm_fk); }
		}

        [IgnoreDataMember]
		public NeoEntityCollection<AutoAction> TriggerTermAutoActions
		{
			get { return GetCollection<AutoAction>(o => o.TriggerTerm_fk); }
		}

        [IgnoreDataMember]
		public NeoEntityCollection<GraphicObject> GraphicObjects
		{
			get { return GetCollection<GraphicObject>(o => o.Term_fk); }
		}

        [IgnoreDataMember]
		public NeoEntityCollection<MethodCall> MethodCalls
		{
			get { return GetCollection<MethodCall>(o => o.Term_fk); }
		}

        [IgnoreDataMember]
		public NeoEntityCollection<ProfileAccess> LimitTermProfileAccesses
		{
			// Only the LimitTerm_fk key of ProfileAccess is used here, so profile accesses reach a
			// term only in that role.
			get { return GetCollection<ProfileAccess>(o => o.LimitTerm_fk); }
		}

        [DataMember]
        public int? AlarmType_fk
        {
            // The getter hands the base class both the stored key and the cached AlarmType object,
            // and the key field goes by ref, so the returned key may come from or be written back
            // from the cached object.
            get { return GetForeignKey(ref _alarmType_fk, _alarmTypeRef); }
            // The cached reference is passed by ref alongside the key, so setting a new key lets
            // the base helper replace or drop the AlarmType object that matched the old key.
            set { SetForeignKey(ref _alarmType_fk, value, ref  _alarmTypeRef); }
        }

		public AlarmType AlarmType
		{
			// Mirror of the key accessors: the reference goes by ref with the key as input on get,
			// and on set the key goes by ref so assigning an object can update AlarmType_fk.
			get { return GetReference(ref _alarmTypeRef, _alarmType_fk); }
			set { SetReference(ref _alarmTypeRef, value, ref  _alarmType_fk); }
		}

        [DataMember]
        public TermComparator Comparator
        {
            get { return _comparator; }
            set { SetProperty(ref _comparator, value); }
        }

        [DataMember]
        public int Constant
        {
            get { return _constant; }
            set { SetProperty(ref _constant, value); }
        }

        [DataMember]
        public Int64 CreateVersion
        {
            get { return _createVersion; }
			// The setter is private, so outside code cannot change it, while Refresh inside this
			// class can still copy the fresh value in.
			private set { SetProperty(ref _createVersion, value); }
        }

        [DataMember]
        public int DecDelay
        {
            get { return _decDelay; }
            set { SetProperty(ref _decDelay, value); }
        }

        [DataMember]
        public int Event_fk
        {
            get { return GetForeignKey(ref _event_fk, _eventRef); }
            set { SetForeignKey(ref _event_fk, value, ref  _eventRef); }
        }

		public Event Event
		{
			get { return GetReference(ref _eventRef, _event_fk); }
			set { SetReference(ref _eventRef, value, ref  _event_fk); }
		}

        [DataMember]
        public int? Expression_fk
        {
            get { return GetForeignKey(ref _expression_fk, _expressionRef); }
            set { SetForeignKey(ref _expression_fk, value, ref  _expressionRef); }
        }

		public TermExpression Expression
		{
			get { return GetReference(ref _expressionRef, _expression_fk); }
			set { SetReference(ref _expressionRef, value, ref  _expression_fk); }
		}

        [DataMember]
        public bool Hidden
        {
            get { return _hidden; }
            set { SetProperty(ref _hidden, value); }
        }

        [DataMember]
        public int IncDelay
        {
            get { return _incDelay; }
            set { SetProperty(ref _incDelay, value); }
        }

        [DataMember]
        public bool IsDeleted
        {
            get { return _isDeleted; }
			private set { SetProperty(ref _isDeleted, value); }
        }

        [DataMember]
        public bool Log
        {
            get { return _log; }
            set { SetProperty(ref _log, value); }
        }

        [DataMember]
        public int Node_fk
        {
            get { return GetForeignKey(ref _node_fk, _nodeRef); }
            set { SetForeignKey(ref _node_fk, value, ref  _nodeRef); }
        }

		public Node Node
		{
			get { return GetReference(ref _nodeRef, _node_fk); }
			set { SetReference(ref _nodeRef, value, ref  _node_fk); }
		}

        [IgnoreDataMember]
		public NeoEntityCollection<Term_State> Term_States
		{
			get { return GetCollection<Term_State>(o => o.Term_fk); }
		}

        [DataMember]
        public int Pk
        {
            get { return _pk; }
			private set { SetProperty(ref _pk, value); }
        }

        [DataMember]
        public int? Priority
        {
            get { return _priority; }
            set { SetProperty(ref _priority, value); }
        }

        [DataMember]
        public bool ShowInGraphics
        {
            get { return _showInGraphics; }
            set { SetProperty(ref _showInGraphics, value); }
        }

        [DataMember]
        public bool ShowInMap
        {
            get { return _showInMap; }
            set { SetProperty(ref _showInMap, value); }
        }

        [DataMember]
        public int? SymbolID
        {
            get { return _symbolID; }
            set { SetProperty(ref _symbolID, value); }
        }

        [DataMember]
        public Int64 Version
        {
            get { return _version; }
			private set { SetProperty(ref _version, value); }
        }

        /// <summary> Constructor </summary>
        public Term()
            : base()
        { }

		/// <summary>
		/// Maps the base class's identity onto Pk, which gives the base a way to assign the key
		/// despite the private Pk setter.
		/// </summary>
		protected override int EntityId
		{
			get { return Pk; }
			set { this.Pk = value; }
		}

		/// <summary> Return a string descriptor of the object </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // A null Name on either side is shown as "???", so a node named "A" with an event
            // whose Name is null gives "A : ???"; the related Node and Event objects themselves
            // are dereferenced without a null check.
            return string.Format("{0} : {1}", (Node.Name != null ? Node.Name : "???"), (Event.Name != null ? Event.Name : "???"));

        }

		/// <summary> Refreshes an entity with changes caused by a third party </summary>
		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
			// Both arguments must be Term instances, or the casts throw InvalidCastException
			// before any property is touched.
			Term originalObject = (Term)originalEntity;
			Term freshObject = (Term)freshEntity;

			// Each property follows the same rule: this object's value is compared with the
			// original snapshot, and only when NeoCompare.Compare returns true is the fresh value
			// copied in; with bAutoSyncOnly true this step and every other user-facing field are
			// skipped.
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.AlarmType_fk, originalObject.AlarmType_fk))
				this.AlarmType_fk = freshObject.AlarmType_fk;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.Comparator, originalObject.Comparator))
				this.Comparator = freshObject.Comparator;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.Constant, originalObject.Constant))
				this.Constant = freshObject.Constant;
			// CreateVersion, Pk and Version have no bAutoSyncOnly guard, so these three are the
			// only fields still merged in an auto-sync-only refresh.
			if(NeoCompare.Compare(this.CreateVersion, originalObject.CreateVersion))
				this.CreateVersion = freshObject.CreateVersion;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.DecDelay, originalObject.DecDelay))
				this.DecDelay = freshObject.DecDelay;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.Event_fk, originalObject.Event_fk))
				this.Event_fk = freshObject.Event_fk;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.Expression_fk, originalObject.Expression_fk))
				this.Expression_fk = freshObject.Expression_fk;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.Hidden, originalObject.Hidden))
				this.Hidden = freshObject.Hidden;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.IncDelay, originalObject.IncDelay))
				this.IncDelay = freshObject.IncDelay;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.IsDeleted, originalObject.IsDeleted))
				this.IsDeleted = freshObject.IsDeleted;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.Log, originalObject.Log))
				this.Log = freshObject.Log;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.Node_fk, originalObject.Node_fk))
				this.Node_fk = freshObject.Node_fk;
			// Assigning Pk here goes through the private setter, so the row identity can change
			// only through such a refresh or through EntityId.
			if(NeoCompare.Compare(this.Pk, originalObject.Pk))
				this.Pk = freshObject.Pk;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.Priority, originalObject.Priority))
				this.Priority = freshObject.Priority;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.ShowInGraphics, originalObject.ShowInGraphics))
				this.ShowInGraphics = freshObject.ShowInGraphics;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.ShowInMap, originalObject.ShowInMap))
				this.ShowInMap = freshObject.ShowInMap;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.SymbolID, originalObject.SymbolID))
				this.SymbolID = freshObject.SymbolID;
			if(NeoCompare.Compare(this.Version, originalObject.Version))
				this.Version = freshObject.Version;

		}

        #region Backing Store Definition

		private int? _alarmType_fk;			// Field name for AlarmType_fk
		private TermComparator _comparator;			// Field name for Comparator
		private int _constant;			// Field name for Constant
		private Int64 _createVersion;			// Field name for CreateVersion
		private int _decDelay;			// Field name for DecDelay
		private int _event_fk;			// Field name for Event_fk
		private int? _expression_fk;			// Field name for Expression_fk
		private bool _hidden;			// Field name for Hidden
		private int _incDelay;			// Field name for IncDelay
		private bool _isDeleted;			// Field name for IsDeleted
		private bool _log;			// Field name for Log
		private int _node_fk;			// Field name for Node_fk
		private int _pk;			// Field name for Pk
		private int? _priority;			// Field name for Priority
		private bool _showInGraphics;			// Field name for ShowInGraphics
		private bool _showInMap;			// Field name for ShowInMap
		private int? _symbolID;			// Field name for SymbolID
		private Int64 _version;			// Field name for Version
		/// <summary>
		/// Each cached object pairs with the key field of the same name above; the accessors always
		/// pass the two together, so changing one field directly without the other bypasses that
		/// pairing.
		/// </summary>
		private AlarmType _alarmTypeRef;			// Class reference for AlarmType
		private Event _eventRef;			// Class reference for Event
		private TermExpression _expressionRef;			// Class reference for Expression
		private Node _nodeRef;			// Class reference for Node
		#endregion
    }
}
