/*
 * Represents one automatic action as a serializable data-contract entity: it links a node and a
 * method, carries trigger, timing and priority settings, and serves its method's parameter
 * descriptions and its own stored parameter values to property-page code. Most members read or
 * write a primary-key field and a cached reference object as a pair through the base class
 * helpers. The parameter methods all take the WELNETEC4Main context as an argument, and each one
 * filters rows by this action's Pk. Refresh merges a freshly loaded copy into this instance field
 * by field, using an original snapshot to decide which values to take.
 */
using System;
using System.Runtime.Serialization;
using Solrovia.Unison.Abstractions.Interfaces;
using NeoLinq;
using System.Collections.Generic;
using WELNETEC.Support;
using Solrovia.Unison.Abstractions.Enums;
using System.Linq;
using Solrovia.Unison.Abstractions.Extensions;

namespace WELNETEC.DataAccessLayer
{
    #region AutoAction

    [DataContract()]
    public class AutoAction : WelnetecEntity, IMethodAction, IPPageObject, Solrovia.Unison.Abstractions.Interfaces.IAutoAction
    {

        /// <summary>
        /// Starts as an empty string, so Name on a new action is never null before a value is
        /// assigned.
        /// </summary>
        private string _name = string.Empty;

        

		/// <summary>
		/// Gives the same value as the Pk property, returned through a method call.
		/// </summary>
		public int GetPk()
		{
			return Pk;
		}


        /// <summary>
        /// Reads the page address from the resolved Method, so Method must be resolvable. When the
        /// method has no page, the result is string.Empty rather than null.
        /// </summary>
        public string GetPPageURL(WELNETEC4Main pDB)
        {
            if(Method.HasPPage)
            {
                return Method.PPageURL;
            }
            return string.Empty;
        }

        /// <summary>
        /// The descriptions come from this action's Method, not from its stored parameter rows.
        /// They are listed even when no value has been saved for them yet.
        /// </summary>
        public IEnumerable<IParamDescObject> GetParamDescs(WELNETEC4Main pDB)
        {
            return Tools.ConvertList<MethodParamDesc, IParamDescObject>(pDB.MethodParamDescs.GetMethodParamDescs(Method));
        }

        /// <summary>
        /// Passes this action's Pk, the description ID and the text value to the stored procedure
        /// on the given context. Nothing on this object changes.
        /// </summary>
        public void SetParam(WELNETEC4Main pDB, int iDescID, string strValue)
        {
            pDB.SpSetAutoActionParam(Pk, iDescID, strValue);
        }

        /// <summary>
        /// Builds the page data from the context and this instance. T is limited to value types by
        /// the constraint.
        /// </summary>
        public PPageData<T> GetPropertyPageData<T>(WELNETEC4Main pDB) where T : struct
        {
            return PPageData<T>.Create(pDB, this);
        }

        /// <summary>
        /// True as soon as one parameter row exists whose AutoAction_fk equals Pk and which is not
        /// flagged deleted. It uses the same filter as GetParams, so both agree on what counts as
        /// present.
        /// </summary>
        public bool HasPPageData(WELNETEC4Main pDB)
        {
            return pDB.AutoActionParams.Where(p => p.AutoAction_fk == Pk && !p.IsDeleted).Any();
        }

        /// <summary>
        /// Inner-joins the live parameter rows to MethodParamDescs on MethodParamDesc_fk = desc Pk,
        /// keeping each desc's DescID with the row's Value. A row whose description is missing is
        /// dropped. ToList runs the query immediately rather than deferring it.
        /// </summary>
        public IEnumerable<ParamData> GetParams(WELNETEC4Main pDB)
        {
            return pDB.AutoActionParams.Where(p => p.AutoAction_fk == Pk && !p.IsDeleted)
                .Join(pDB.MethodParamDescs, p => p.MethodParamDesc_fk, d => d.Pk, (p, d) => new ParamData { DescID = d.DescID, Value = p.Value }).ToList();
        }

        /// <summary>
        /// Each read creates a new link object around this instance. Nothing is cached.
        /// </summary>
        public PPageReportLink ReportLink
        {
            get
            {
                return new PPageReportLink(this);
            }
        }

        /// <summary>
        /// Plain auto-property without a DataMember attribute, so the data contract serializer
        /// skips it. Refresh does not touch it either.
        /// </summary>
        public List<Node> Nodes { get; set; }

        /// <summary>
        /// Joins the node name and method name with a colon and a space; node "Hall" and method
        /// "Open" give "Hall: Open". Both references must resolve.
        /// </summary>
        public string FullName
        {
            get
            {
                return String.Format("{0}: {1}", Node.Name, Method.Name);                
            }
        }

        /// <summary>
        /// True when the stored flags share at least one bit with the argument. With stored bits
        /// 1|4 and eFlags 4|8, the AND is 4, which is greater than zero, so the result is true.
        /// With eFlags 0 the result is always false.
        /// </summary>
        public bool SupportFlags(ActionFlags eFlags)
        {
            return (ActionFlags & eFlags) > 0;
        }

        /// <summary>
        /// Static, so it can be used without an instance. A null code returns false, and true is
        /// returned only for the eight listed manual codes.
        /// </summary>
        public static bool IsTriggerCodeManual(ActionTriggerCode? TriggerCode)
        {
            if (!TriggerCode.HasValue)
            {
                return false;
            }
            else if (TriggerCode == ActionTriggerCode.Manual ||
                TriggerCode == ActionTriggerCode.ManualOverrideOff ||
                TriggerCode == ActionTriggerCode.ManualOverrideOn ||
                TriggerCode == ActionTriggerCode.ManualResetTimeExtension ||
                TriggerCode == ActionTriggerCode.ManualTimeExtendIn ||
                TriggerCode == ActionTriggerCode.ManualTimeExtendOut ||
                TriggerCode == ActionTriggerCode.ManualTimeExtendOverride ||
                TriggerCode == ActionTriggerCode.ManualTimeExtendReturn)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

		#region Refresh functionality

		/// <summary>
		/// The getter reads the backing field directly, while the setter goes through Pk so that
		/// SetProperty runs.
		/// </summary>
		protected override int EntityId { get { return _pk; } set { Pk = value; } }
        
        /// <summary>
        /// Casts both entities to AutoAction, which throws InvalidCastException if either is
        /// another entity type.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            AutoAction originalEntityAsAutoAction = (AutoAction)originalEntity;
            AutoAction freshEntityAsAutoAction = (AutoAction)freshEntity;

			// For each field, the fresh value is taken only when NeoCompare.Compare returns true
			// for this instance's value against the original. When bAutoSyncOnly is true, the
			// user-editable fields are skipped entirely.
			if (!bAutoSyncOnly && NeoCompare.Compare(this.ActionFlags, originalEntityAsAutoAction.ActionFlags))
			{
				this.ActionFlags = freshEntityAsAutoAction.ActionFlags;
			}

			if (!bAutoSyncOnly && NeoCompare.Compare(this.AlarmType_fk, originalEntityAsAutoAction.AlarmType_fk))
			{
				this.AlarmType_fk = freshEntityAsAutoAction.AlarmType_fk;
			}

			// CreateVersion, Pk and Version are compared without the bAutoSyncOnly check, so these
			// three refresh even in auto-sync mode.
			if (NeoCompare.Compare(this.CreateVersion, originalEntityAsAutoAction.CreateVersion))
			{
				this.CreateVersion = freshEntityAsAutoAction.CreateVersion;
			}

			if (!bAutoSyncOnly && NeoCompare.Compare(this.DelaySeconds, originalEntityAsAutoAction.DelaySeconds))
			{
				this.DelaySeconds = freshEntityAsAutoAction.DelaySeconds;
			}

			if (!bAutoSyncOnly && NeoCompare.Compare(this.IsDeleted, originalEntityAsAutoAction.IsDeleted))
			{
				this.IsDeleted = freshEntityAsAutoAction.IsDeleted;
			}

			if (!bAutoSyncOnly && NeoCompare.Compare(this.LimitTerm_fk, originalEntityAsAutoAction.LimitTerm_fk))
			{
				this.LimitTerm_fk = freshEntityAsAutoAction.LimitTerm_fk;
			}

			if (!bAutoSyncOnly && NeoCompare.Compare(this.Method_fk, originalEntityAsAutoAction.Method_fk))
			{
				this.Method_fk = freshEntityAsAutoAction.Method_fk;
			}

			if (!bAutoSyncOnly && NeoCompare.Compare(this.Name, originalEntityAsAutoAction.Name))
			{
				this.Name = freshEntityAsAutoAction.Name;
			}

			if (!bAutoSyncOnly && NeoCompare.Compare(this.Node_fk, originalEntityAsAutoAction.Node_fk))
			{
				this.Node_fk = freshEntityAsAutoAction.Node_fk;
			}

			if (NeoCompare.Compare(this.Pk, originalEntityAsAutoAction.Pk))
			{
				this.Pk = freshEntityAsAutoAction.Pk;
			}

			if (!bAutoSyncOnly && NeoCompare.Compare(this.Priority, originalEntityAsAutoAction.Priority))
			{
				this.Priority = freshEntityAsAutoAction.Priority;
			}

			if (!bAutoSyncOnly && NeoCompare.Compare(this.RequireConfirmation, originalEntityAsAutoAction.RequireConfirmation))
			{
				this.RequireConfirmation = freshEntityAsAutoAction.RequireConfirmation;
			}

			if (!bAutoSyncOnly && NeoCompare.Compare(this.Symbol_fk, originalEntityAsAutoAction.Symbol_fk))
			{
				this.Symbol_fk = freshEntityAsAutoAction.Symbol_fk;
			}

			if (!bAutoSyncOnly && NeoCompare.Compare(this.TriggerCode, originalEntityAsAutoAction.TriggerCode))
			{
				this.TriggerCode = freshEntityAsAutoAction.TriggerCode;
			}

			if (!bAutoSyncOnly && NeoCompare.Compare(this.TriggerMethod_fk, originalEntityAsAutoAction.TriggerMethod_fk))
			{
				this.TriggerMethod_fk = freshEntityAsAutoAction.TriggerMethod_fk;
			}

			if (!bAutoSyncOnly && NeoCompare.Compare(this.TriggerNode_fk, originalEntityAsAutoAction.TriggerNode_fk))
			{
				this.TriggerNode_fk = freshEntityAsAutoAction.TriggerNode_fk;
			}

			if (!bAutoSyncOnly && NeoCompare.Compare(this.TriggerTerm_fk, originalEntityAsAutoAction.TriggerTerm_fk))
			{
				this.TriggerTerm_fk = freshEntityAsAutoAction.TriggerTerm_fk;
			}

			if (NeoCompare.Compare(this.Version, originalEntityAsAutoAction.Version))
			{
				this.Version = freshEntityAsAutoAction.Version;
			}
		}

		#endregion

		#region AutoAction Column Definitions

		/// <summary>
		/// Backing fields for the data members. Each *_fk field is paired with a *Ref field below,
		/// and the key and reference accessors pass both to the base helpers.
		/// </summary>
		private ActionFlags _actionFlags;
		private Nullable<int> _alarmType_fk;
		private long _createVersion;
		private int _delaySeconds;
		private bool _isDeleted;
		private Nullable<int> _limitTerm_fk;
		private int _method_fk;
		private int _node_fk;
		private int _pk;
		private int _priority;
		private bool _requireConfirmation;
		private Nullable<int> _symbol_fk;
		private ActionTriggerCode _triggerCode;
		private Nullable<int> _triggerMethod_fk;
		private Nullable<int> _triggerNode_fk;
		private Nullable<int> _triggerTerm_fk;
		private long _version;
        /// <summary>
        /// Cached related entities. The key getters receive these so a key can be read from a
        /// loaded reference, and the reference setters receive the key fields by ref so both stay
        /// together.
        /// </summary>
        private AlarmType _alarmTypeRef;

		private Term _limitTermRef;

		private Method _methodRef;

		private Node _nodeRef;

		private Symbol _symbolRef;

		private Method _triggerMethodRef;

		private Node _triggerNodeRef;

		private Term _triggerTermRef;

		/// <summary>
		/// Setters go through SetProperty with the property's name as a string, so a rename must
		/// update that literal too.
		/// </summary>
		[DataMember()]
		public Solrovia.Unison.Abstractions.Enums.ActionFlags ActionFlags
		{
			get
			{
				return this._actionFlags;
			}
			set
			{
				this.SetProperty(ref this._actionFlags, value, "ActionFlags");
			}
		}

		/// <summary>
		/// Nullable key: a null value means the action has no alarm type. The same holds for the
		/// other Nullable&lt;int&gt; keys in this class.
		/// </summary>
		[DataMember()]
		public Nullable<int> AlarmType_fk
		{
			get
			{
				return this.GetForeignKey<AlarmType>(ref _alarmType_fk, _alarmTypeRef);
			}
			set
			{
				this.SetForeignKey<AlarmType>(ref this._alarmType_fk, value, ref this._alarmTypeRef, "AlarmType_fk");
			}
		}

		/// <summary>
		/// Not a DataMember, so it is not serialized. Only AlarmType_fk crosses the contract.
		/// </summary>
		public AlarmType AlarmType
		{
			get
			{
				return this.GetReference<AlarmType>(ref this._alarmTypeRef, this._alarmType_fk);
			}
			set
			{
				this.SetReference<AlarmType>(ref this._alarmTypeRef, value, ref this._alarmType_fk, "AlarmType");
			}
		}

		[DataMember()]
		public long CreateVersion
		{
			get
			{
				return this._createVersion;
			}
			// Private setter: outside this class, CreateVersion cannot be assigned, and inside it
			// only Refresh writes it. IsDeleted, Pk and Version follow the same rule.
			private set
			{
				this.SetProperty(ref this._createVersion, value, "CreateVersion");
			}
		}

		[DataMember()]
		public int DelaySeconds
		{
			get
			{
				return this._delaySeconds;
			}
			set
			{
				this.SetProperty(ref this._delaySeconds, value, "DelaySeconds");
			}
		}

		[DataMember()]
		public bool IsDeleted
		{
			get
			{
				return this._isDeleted;
			}
			private set
			{
				this.SetProperty(ref this._isDeleted, value, "IsDeleted");
			}
		}

		[DataMember()]
		public Nullable<int> LimitTerm_fk
		{
			get
			{
				return this.GetForeignKey<Term>(ref _limitTerm_fk, _limitTermRef);
			}
			set
			{
				this.SetForeignKey<Term>(ref this._limitTerm_fk, value, ref this._limitTermRef, "LimitTerm_fk");
			}
		}

		public Term LimitTerm
		{
			get
			{
				return this.GetReference<Term>(ref this._limitTermRef, this._limitTerm_fk);
			}
			set
			{
				this.SetReference<Term>(ref this._limitTermRef, value, ref this._limitTerm_fk, "LimitTerm");
			}
		}

		/// <summary>
		/// Non-nullable key, unlike the trigger keys, so every action has a method value. Node_fk
		/// is the same.
		/// </summary>
		[DataMember()]
		public int Method_fk
		{
			get
			{
				return this.GetForeignKey<Method>(ref _method_fk, _methodRef);
			}
			set
			{
				this.SetForeignKey<Method>(ref this._method_fk, value, ref this._methodRef, "Method_fk");
			}
		}

		public Method Method
		{
			get
			{
				return this.GetReference<Method>(ref this._methodRef, this._method_fk);
			}
			set
			{
				this.SetReference<Method>(ref this._methodRef, value, ref this._method_fk, "Method");
			}
		}

		[DataMember()]
		public string Name
		{
			get
			{
				return this._name;
			}
			set
			{
				this.SetProperty(ref this._name, value, "Name");
			}
		}

		[DataMember()]
		public int Node_fk
		{
			get
			{
				return this.GetForeignKey<Node>(ref _node_fk, _nodeRef);
			}
			set
			{
				this.SetForeignKey<Node>(ref this._node_fk, value, ref this._nodeRef, "Node_fk");
			}
		}

		public Node Node
		{
			get
			{
				return this.GetReference<Node>(ref this._nodeRef, this._node_fk);
			}
			set
			{
				this.SetReference<Node>(ref this._nodeRef, value, ref this._node_fk, "Node");
			}
		}

		[DataMember()]
		public int Pk
		{
			get
			{
				return this._pk;
			}
			private set
			{
				this.SetProperty(ref this._pk, value, "Pk");
			}
		}

		[DataMember()]
		public int Priority
		{
			get
			{
				return this._priority;
			}
			set
			{
				this.SetProperty(ref this._priority, value, "Priority");
			}
		}

		[DataMember()]
		public bool RequireConfirmation
		{
			get
			{
				return this._requireConfirmation;
			}
			set
			{
				this.SetProperty(ref this._requireConfirmation, value, "RequireConfirmation");
			}
		}

		[DataMember()]
		public Nullable<int> Symbol_fk
		{
			get
			{
				return this.GetForeignKey<Symbol>(ref _symbol_fk, _symbolRef);
			}
			set
			{
				this.SetForeignKey<Symbol>(ref this._symbol_fk, value, ref this._symbolRef, "Symbol_fk");
			}
		}

		public Symbol Symbol
		{
			get
			{
				return this.GetReference<Symbol>(ref this._symbolRef, this._symbol_fk);
			}
			set
			{
				this.SetReference<Symbol>(ref this._symbolRef, value, ref this._symbol_fk, "Symbol");
			}
		}

		[DataMember()]
		public Solrovia.Unison.Abstractions.Enums.ActionTriggerCode TriggerCode
		{
			get
			{
				return this._triggerCode;
			}
			set
			{
				this.SetProperty(ref this._triggerCode, value, "TriggerCode");
			}
		}

		[DataMember()]
		public Nullable<int> TriggerMethod_fk
		{
			get
			{
				return this.GetForeignKey<Method>(ref _triggerMethod_fk, _triggerMethodRef);
			}
			set
			{
				this.SetForeignKey<Method>(ref this._triggerMethod_fk, value, ref this._triggerMethodRef, "TriggerMethod_fk");
			}
		}

		public Method TriggerMethod
		{
			get
			{
				return this.GetReference<Method>(ref this._triggerMethodRef, this._triggerMethod_fk);
			}
			set
			{
				this.SetReference<Method>(ref this._triggerMethodRef, value, ref this._triggerMethod_fk, "TriggerMethod");
			}
		}

		[DataMember()]
		public Nullable<int> TriggerNode_fk
		{
			get
			{
				return this.GetForeignKey<Node>(ref _triggerNode_fk, _triggerNodeRef);
			}
			set
			{
				this.SetForeignKey<Node>(ref this._triggerNode_fk, value, ref this._triggerNodeRef, "TriggerNode_fk");
			}
		}

		public Node TriggerNode
		{
			get
			{
				return this.GetReference<Node>(ref this._triggerNodeRef, this._triggerNode_fk);
			}
			set
			{
				this.SetReference<Node>(ref this._triggerNodeRef, value, ref this._triggerNode_fk, "TriggerNode");
			}
		}

		[DataMember()]
		public Nullable<int> TriggerTerm_fk
		{
			get
			{
				return this.GetForeignKey<Term>(ref _triggerTerm_fk, _triggerTermRef);
			}
			set
			{
				this.SetForeignKey<Term>(ref this._triggerTerm_fk, value, ref this._triggerTermRef, "TriggerTerm_fk");
			}
		}

		public Term TriggerTerm
		{
			get
			{
				return this.GetReference<Term>(ref this._triggerTermRef, this._triggerTerm_fk);
			}
			set
			{
				this.SetReference<Term>(ref this._triggerTermRef, value, ref this._triggerTerm_fk, "TriggerTerm");
			}
		}

		[DataMember()]
		public long Version
		{
			get
			{
				return this._version;
			}
			private set
			{
				this.SetProperty(ref this._version, value, "Version");
			}
		}

		/// <summary>
		/// Marked IgnoreDataMember, so it is never serialized. It is resolved through GetCollection
		/// using each parameter's AutoAction_fk.
		/// </summary>
		[IgnoreDataMember()]
		public NeoEntityCollection<AutoActionParam> AutoActionParams
		{
			get
			{
				return GetCollection<AutoActionParam>(o => o.AutoAction_fk);
			}
		}
		#endregion
	}
	#endregion
}
