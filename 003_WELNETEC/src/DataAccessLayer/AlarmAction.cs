/*
 * Models one configured alarm action: a method to run on a node, with an optional symbol, a delay,
 * a priority, a trigger code, flags and parameter rows. Scalar and key values sit in private
 * backing fields that are written through the base class's SetProperty and SetForeignKey helpers.
 * Each key field is paired with a cached reference object, which the Alarm, Method, Node and
 * Symbol properties resolve through GetReference. The property-page members read the linked
 * Method's parameter descriptors and this action's non-deleted parameter rows from the
 * WELNETEC4Main context passed in, and write values back through it.
 */
namespace WELNETEC.DataAccessLayer
{
  using NeoLinq;
  using Solrovia.Unison.Abstractions.Enums;
  using Solrovia.Unison.Abstractions.Interfaces;
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Data.Linq;
  using System.Data.Linq.Mapping;
  using System.Data.SqlClient;
  using System.Linq;
  using System.Runtime.Serialization;

  [DataContract]
  public class AlarmAction : WelnetecEntity, IMethodAction, IPPageObject, INotifyPropertyChanging, INotifyPropertyChanged, IAlarmAction
  {
    /// <summary>
    /// Returns null while ExecutedDate is unset; otherwise converts it with DateTime.ToLocalTime,
    /// which treats a value of Unspecified kind as UTC.
    /// </summary>
    public DateTime? ExecutedDateLocal
    {
      get { return ExecutedDate.HasValue ? ExecutedDate.Value.ToLocalTime() : (DateTime?)null; }
    }
    /// <summary>
    /// Falls back to the method and node names when Name is null or empty. For example, an empty
    /// Name with Method.Name "Pump" and Node.Name "N1" gives "Pump N1". The fallback reads both
    /// references, so it needs Method and Node to resolve.
    /// </summary>
    public string PresentationName
    {
      get { return string.IsNullOrEmpty(Name) ? string.Format("{0} {1}", Method.Name, Node.Name) : Name; }
    }

    /// <summary>
    /// True when the ShowPPageInEvents bit is set in ActionFlags, whatever other bits are also set.
    /// </summary>
    public bool EmbeddPPage
    {
      get { return (ActionFlags & ActionFlags.ShowPPageInEvents) > 0; }
    }

    public int GetPk()
    {
      return Pk;
    }

    /// <summary>
    /// pDB is not used; the URL comes from the resolved Method, and an empty string means the
    /// method has no property page.
    /// </summary>
    public string GetPPageURL(WELNETEC4Main pDB)
    {
      return Method.HasPPage ? Method.PPageURL : string.Empty;
    }

    public IEnumerable<IParamDescObject> GetParamDescs(WELNETEC4Main pDB)
    {
      return Support.Tools.ConvertList<MethodParamDesc, IParamDescObject>(pDB.MethodParamDescs.GetMethodParamDescs(Method));
    }

    /// <summary>
    /// The write goes through the context call with this action's Pk. It does not touch the
    /// AlarmActionParams collection loaded on this entity.
    /// </summary>
    public void SetParam(WELNETEC4Main pDB, int iDescID, string strValue)
    {
      pDB.SpSetAlarmActionParam(Pk, iDescID, strValue);
    }

    public PPageData<T> GetPropertyPageData<T>(WELNETEC4Main pDB) where T : struct
    {
      return PPageData<T>.Create(pDB, this);
    }

    public bool IsExecuted
    {
      get { return ExecutedDate.HasValue; }
    }

    /// <summary>
    /// Queries the context directly rather than the AlarmActionParams collection, and counts only
    /// rows not flagged IsDeleted.
    /// </summary>
    public bool HasPPageData(WELNETEC4Main pDB)
    {
      return pDB.AlarmActionParams.Where(p => p.AlarmAction_fk == Pk && !p.IsDeleted).Any();
    }

    /// <summary>
    /// ToList runs the query at once, so callers get a fixed snapshot. DescID is read through each
    /// row's MethodParamDesc navigation rather than stored on the row.
    /// </summary>
    public IEnumerable<ParamData> GetParams(WELNETEC4Main pDB)
    {
      return pDB.AlarmActionParams.Where(p => p.AlarmAction_fk == Pk && !p.IsDeleted)
        .Select(p => new ParamData { DescID = p.MethodParamDesc.DescID, Value = p.Value }).ToList();
    }

    public PPageReportLink ReportLink
    {
      get { return new PPageReportLink(this); }
    }

    /// <summary>
    /// Plain auto-property. It is not a DataMember and Refresh does not touch it, so it is neither
    /// serialized nor refreshed.
    /// </summary>
    public List<Node> Nodes { get; set; }

    /// <summary>
    /// Returns true if any bit of eFlags is set in ActionFlags, not only when all of them are. For
    /// example, passing two flags of which only one is set still returns true.
    /// </summary>
    public bool SupportFlags(ActionFlags eFlags)
    {
      return (eFlags & ActionFlags) > 0;
    }


    /// <summary>
    /// The getter reads the backing field directly, while the setter goes through the private Pk
    /// setter so that SetProperty runs.
    /// </summary>
    protected override int EntityId { get { return _pk; } set { Pk = value; } }
    private string _name = string.Empty;

    /// <summary>
    /// Copies each field from fresh only when NeoCompare.Compare of this object's current value and
    /// the original's value returns true. With bAutoSyncOnly set, only CreateVersion, Pk and
    /// Version are considered.
    /// </summary>
    protected override void Refresh(NeoLinq.IContextEntity originalEntity, NeoLinq.IContextEntity freshEntity, bool bAutoSyncOnly = false)
    {
      var original = (AlarmAction)originalEntity;
      var fresh = (AlarmAction)freshEntity;

      if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.ActionFlags, original.ActionFlags)) { this.ActionFlags = fresh.ActionFlags; }
      if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.Alarm_fk, original.Alarm_fk)) { this.Alarm_fk = fresh.Alarm_fk; }
      if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.AutoActionPK, original.AutoActionPK)) { this.AutoActionPK = fresh.AutoActionPK; }
      if (NeoLinq.NeoCompare.Compare(this.CreateVersion, original.CreateVersion)) { this.CreateVersion = fresh.CreateVersion; }
      if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.DelaySeconds, original.DelaySeconds)) { this.DelaySeconds = fresh.DelaySeconds; }
      if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.ExecutedDate, original.ExecutedDate)) { this.ExecutedDate = fresh.ExecutedDate; }
      if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.IsDeleted, original.IsDeleted)) { this.IsDeleted = fresh.IsDeleted; }
      if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.Method_fk, original.Method_fk)) { this.Method_fk = fresh.Method_fk; }
      if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.Name, original.Name)) { this.Name = fresh.Name; }
      if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.Node_fk, original.Node_fk)) { this.Node_fk = fresh.Node_fk; }
      if (NeoLinq.NeoCompare.Compare(this.Pk, original.Pk)) { this.Pk = fresh.Pk; }
      if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.Priority, original.Priority)) { this.Priority = fresh.Priority; }
      if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.RequireConfirmation, original.RequireConfirmation)) { this.RequireConfirmation = fresh.RequireConfirmation; }
      if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.Symbol_fk, original.Symbol_fk)) { this.Symbol_fk = fresh.Symbol_fk; }
      if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.TriggerCode, original.TriggerCode)) { this.TriggerCode = fresh.TriggerCode; }
      if (NeoLinq.NeoCompare.Compare(this.Version, original.Version)) { this.Version = fresh.Version; }
    }
    #region Members (22)

    private ActionFlags _actionFlags;

    private int _alarm_fk;

    private int _autoActionPK;

    private long _createVersion;

    private int _delaySeconds;

    private DateTime? _executedDate;

    private bool _isDeleted;

    private int _method_fk;

    private int _node_fk;

    /// <summary>
    /// Written only through the private Pk setter, which EntityId and Refresh use.
    /// </summary>
    private int _pk;

    private int _priority;

    private bool _requireConfirmation;

    private int? _symbol_fk;

    private ActionTriggerCode _triggerCode;

    private long _version;

    private Alarm _alarmRef;

    private Method _methodRef;

    private Node _nodeRef;

    private Symbol _symbolRef;

    [DataMember]
    public ActionFlags ActionFlags { get { return this._actionFlags; } set { this.SetProperty(ref this._actionFlags, value, "ActionFlags"); } }

    /// <summary>
    /// The key field and the cached reference are always passed together, both here and in the
    /// Alarm property, so key and reference are handled as one pair.
    /// </summary>
    [DataMember]
    public int Alarm_fk { get { return this.GetForeignKey(ref this._alarm_fk, this._alarmRef); } set { this.SetForeignKey(ref this._alarm_fk, value, ref this._alarmRef, "Alarm_fk"); } }

    [DataMember]
    public int AutoActionPK { get { return this._autoActionPK; } set { this.SetProperty(ref this._autoActionPK, value, "AutoActionPK"); } }

    /// <summary>
    /// The private setter leaves Refresh as the only writer inside this class.
    /// </summary>
    [DataMember]
    public long CreateVersion { get { return this._createVersion; } private set { this.SetProperty(ref this._createVersion, value, "CreateVersion"); } }

    [DataMember]
    public int DelaySeconds { get { return this._delaySeconds; } set { this.SetProperty(ref this._delaySeconds, value, "DelaySeconds"); } }

    [DataMember]
    public DateTime? ExecutedDate { get { return this._executedDate; } set { this.SetProperty(ref this._executedDate, value, "ExecutedDate"); } }

    /// <summary>
    /// Only Refresh writes this. The parameter queries above filter their rows on their own
    /// IsDeleted, not on this flag.
    /// </summary>
    [DataMember]
    public bool IsDeleted { get { return this._isDeleted; } private set { this.SetProperty(ref this._isDeleted, value, "IsDeleted"); } }

    [DataMember]
    public int Method_fk { get { return this.GetForeignKey(ref this._method_fk, this._methodRef); } set { this.SetForeignKey(ref this._method_fk, value, ref this._methodRef, "Method_fk"); } }

    [DataMember]
    public string Name { get { return this._name; } set { this.SetProperty(ref this._name, value, "Name"); } }

    [DataMember]
    public int Node_fk { get { return this.GetForeignKey(ref this._node_fk, this._nodeRef); } set { this.SetForeignKey(ref this._node_fk, value, ref this._nodeRef, "Node_fk"); } }

    [DataMember]
    public int Pk { get { return this._pk; } private set { this.SetProperty(ref this._pk, value, "Pk"); } }

    [DataMember]
    public int Priority { get { return this._priority; } set { this.SetProperty(ref this._priority, value, "Priority"); } }

    [DataMember]
    public bool RequireConfirmation { get { return this._requireConfirmation; } set { this.SetProperty(ref this._requireConfirmation, value, "RequireConfirmation"); } }

    /// <summary>
    /// Nullable, unlike the other keys, so an action may have no Symbol.
    /// </summary>
    [DataMember]
    public int? Symbol_fk { get { return this.GetForeignKey(ref this._symbol_fk, this._symbolRef); } set { this.SetForeignKey(ref this._symbol_fk, value, ref this._symbolRef, "Symbol_fk"); } }

    [DataMember]
    public ActionTriggerCode TriggerCode { get { return this._triggerCode; } set { this.SetProperty(ref this._triggerCode, value, "TriggerCode"); } }

    [DataMember]
    public long Version { get { return this._version; } private set { this.SetProperty(ref this._version, value, "Version"); } }
    #endregion Members

    #region References (4)
    public Alarm Alarm { get { return this.GetReference(ref this._alarmRef, this._alarm_fk); } set { this.SetReference(ref this._alarmRef, value, ref this._alarm_fk, "Alarm"); } }

    public Method Method { get { return this.GetReference(ref this._methodRef, this._method_fk); } set { this.SetReference(ref this._methodRef, value, ref this._method_fk, "Method"); } }

    public Node Node { get { return this.GetReference(ref this._nodeRef, this._node_fk); } set { this.SetReference(ref this._nodeRef, value, ref this._node_fk, "Node"); } }

    public Symbol Symbol { get { return this.GetReference(ref this._symbolRef, this._symbol_fk); } set { this.SetReference(ref this._symbolRef, value, ref this._symbol_fk, "Symbol"); } }
    #endregion References

    /// <summary>
    /// Loads the AlarmActionParam rows whose AlarmAction_fk matches this entity. It is excluded
    /// from serialization and applies no IsDeleted filter.
    /// </summary>
    [IgnoreDataMember]
    public NeoEntityCollection<AlarmActionParam> AlarmActionParams
    {
      get { return GetCollection<AlarmActionParam>(o => o.AlarmAction_fk); }
    }
  }
}
