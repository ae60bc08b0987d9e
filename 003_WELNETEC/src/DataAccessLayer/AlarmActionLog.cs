/*
 * Holds a read-only record of an alarm action as logged: the method, node and names stored as
 * plain values, with the log and execution dates, and its logged parameter rows. It offers the
 * same method-action and property-page members as a live action, but Method and Node are looked up
 * by stored key through the entity's Context. Setters that have no logged data behind them throw
 * NotSupportedException, and SetParam ignores its input. Refresh merges a freshly loaded copy
 * field by field, and with bAutoSyncOnly set it takes only Pk and Version.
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
  public class AlarmActionLog : WelnetecEntity, IMethodAction, IPPageObject, INotifyPropertyChanging, INotifyPropertyChanged, IAlarmActionLog
  { 
    #region Interface "Methods"
    public int GetPk()
    {
      return Pk;
    }

    /// <summary>
    /// Resolves Method by MethodPK on each call, so the URL follows the method's current setting
    /// rather than the one at log time.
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
    /// Logged parameter values stay as recorded, so the call is accepted and discarded rather than
    /// throwing.
    /// </summary>
    public void SetParam(WELNETEC4Main pDB, int iDescID, string strValue)
    {
      // do nothing, read only
    }

    public PPageData<T> GetPropertyPageData<T>(WELNETEC4Main pDB) where T : struct
    {
      return PPageData<T>.Create(pDB, this);
    }

    public bool IsExecuted
    {
      get { return ExecutedDate.HasValue; }
    }

    public PPageReportLink ReportLink
    {
      get { return new PPageReportLink(this); }
    }

    /// <summary>
    /// Unlike the live action, no IsDeleted filter is applied; every logged row for this Pk counts.
    /// </summary>
    public bool HasPPageData(WELNETEC4Main pDB)
    {
      return pDB.AlarmActionParamLogs.Where(p => p.AlarmActionLog_fk == Pk).Any();
    }

    /// <summary>
    /// Logged rows hold only MethodParamDescPK, so the query joins them to MethodParamDescs to get
    /// each DescID. A row whose descriptor is absent is dropped by the inner join. ToList fixes the
    /// result when the call is made.
    /// </summary>
    public IEnumerable<ParamData> GetParams(WELNETEC4Main pDB)
    {
      return pDB.AlarmActionParamLogs.Where(p => p.AlarmActionLog_fk == Pk)
        .Join(pDB.MethodParamDescs, p => p.MethodParamDescPK, d => d.Pk, (p, d) => new ParamData { DescID = d.DescID, Value = p.Value }).ToList();
    }

    /// <summary>
    /// True if any bit of eFlags is present in the logged ActionFlags.
    /// </summary>
    public bool SupportFlags(ActionFlags eFlags)
    {
      return (eFlags & ActionFlags) > 0;
    }

    /// <summary>
    /// Always 0; assigning any value throws NotSupportedException.
    /// </summary>
    public int DelaySeconds { get { return 0; } set { throw new NotSupportedException(); } }

    /// <summary>
    /// Looked up by NodePK in Context.Nodes on every read; nothing is cached. NodeName keeps the
    /// name as it was logged.
    /// </summary>
    public Node Node { get { return Context.Nodes.FindEntityById(NodePK, false); } set { throw new NotSupportedException(); } }

    /// <summary>
    /// Plain auto-property, outside serialization and Refresh.
    /// </summary>
    public List<Node> Nodes { get; set; }

    /// <summary>
    /// Looked up by MethodPK in Context.Methods on every read. GetPPageURL and GetParamDescs depend
    /// on this lookup.
    /// </summary>
    public Method Method { get { return Context.Methods.FindEntityById(MethodPK, false); } set { throw new NotSupportedException(); } }

    /// <summary>
    /// Always false for a logged action; assigning throws.
    /// </summary>
    public bool RequireConfirmation { get { return false; } set { throw new NotSupportedException(); } }

    #endregion
    
    /// <summary>
    /// The setter goes through the public Pk setter, so the change passes through SetProperty.
    /// </summary>
    protected override int EntityId { get { return _pk; } set { Pk = value; } }

    /// <summary>
    /// Mirrors the live action's merge. Each field takes fresh's value when NeoCompare.Compare of
    /// the current and original values returns true, and bAutoSyncOnly limits this to Pk and
    /// Version.
    /// </summary>
    protected override void Refresh(NeoLinq.IContextEntity originalEntity, NeoLinq.IContextEntity freshEntity, bool bAutoSyncOnly = false)
    {
      var original = (AlarmActionLog)originalEntity;
      var fresh = (AlarmActionLog)freshEntity;

      if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.ActionFlags, original.ActionFlags)) { this.ActionFlags = fresh.ActionFlags; }
      if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.AlarmLog_fk, original.AlarmLog_fk)) { this.AlarmLog_fk = fresh.AlarmLog_fk; }
      if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.ExecutedDate, original.ExecutedDate)) { this.ExecutedDate = fresh.ExecutedDate; }
      if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.LogDate, original.LogDate)) { this.LogDate = fresh.LogDate; }
      if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.MethodName, original.MethodName)) { this.MethodName = fresh.MethodName; }
      if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.MethodPK, original.MethodPK)) { this.MethodPK = fresh.MethodPK; }
      if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.Name, original.Name)) { this.Name = fresh.Name; }
      if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.NodeName, original.NodeName)) { this.NodeName = fresh.NodeName; }
      if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.NodePK, original.NodePK)) { this.NodePK = fresh.NodePK; }
      if (NeoLinq.NeoCompare.Compare(this.Pk, original.Pk)) { this.Pk = fresh.Pk; }
      if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.Priority, original.Priority)) { this.Priority = fresh.Priority; }
      if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.TriggerCode, original.TriggerCode)) { this.TriggerCode = fresh.TriggerCode; }
      if (NeoLinq.NeoCompare.Compare(this.Version, original.Version)) { this.Version = fresh.Version; }
    }
    #region Members (12)

    private ActionFlags _actionFlags;

    private int _alarmLog_fk;

    private DateTime? _executedDate;

    private DateTime _logDate;

    private int _methodPK;

    private int _nodePK;

    private int _pk;

    private int _priority;

    private ActionTriggerCode _triggerCode;

    private long _version;

    private AlarmLog _alarmLogRef;

    [DataMember]
    public ActionFlags ActionFlags { get { return this._actionFlags; } set { this.SetProperty(ref this._actionFlags, value, "ActionFlags"); } }

    [DataMember]
    public int AlarmLog_fk { get { return this.GetForeignKey(ref this._alarmLog_fk, this._alarmLogRef); } set { this.SetForeignKey(ref this._alarmLog_fk, value, ref this._alarmLogRef, "AlarmLog_fk"); } }

    [DataMember]
    public DateTime? ExecutedDate { get { return this._executedDate; } set { this.SetProperty(ref this._executedDate, value, "ExecutedDate"); } }

    /// <summary>
    /// Non-nullable, unlike ExecutedDate, so every log row carries a log date.
    /// </summary>
    [DataMember]
    public DateTime LogDate { get { return this._logDate; } set { this.SetProperty(ref this._logDate, value, "LogDate"); } }

    [DataMember]
    public string MethodName { get { return this._methodName; } set { this.SetProperty(ref this._methodName, value, "MethodName"); } }

    [DataMember]
    public int MethodPK { get { return this._methodPK; } set { this.SetProperty(ref this._methodPK, value, "MethodPK"); } }

    [DataMember]
    public string Name { get { return this._name; } set { this.SetProperty(ref this._name, value, "Name"); } }

    [DataMember]
    public string NodeName { get { return this._nodeName; } set { this.SetProperty(ref this._nodeName, value, "NodeName"); } }

    [DataMember]
    public int NodePK { get { return this._nodePK; } set { this.SetProperty(ref this._nodePK, value, "NodePK"); } }

    /// <summary>
    /// Publicly settable here, whereas the live action keeps its Pk setter private.
    /// </summary>
    [DataMember]
    public int Pk { get { return this._pk; } set { this.SetProperty(ref this._pk, value, "Pk"); } }

    [DataMember]
    public int Priority { get { return this._priority; } set { this.SetProperty(ref this._priority, value, "Priority"); } }

    [DataMember]
    public ActionTriggerCode TriggerCode { get { return this._triggerCode; } set { this.SetProperty(ref this._triggerCode, value, "TriggerCode"); } }

    [DataMember]
    public long Version { get { return this._version; } private set { this.SetProperty(ref this._version, value, "Version"); } }
    #endregion Members

    #region References (1)
    public AlarmLog AlarmLog { get { return this.GetReference(ref this._alarmLogRef, this._alarmLog_fk); } set { this.SetReference(ref this._alarmLogRef, value, ref this._alarmLog_fk, "AlarmLog"); } }
    #endregion References

    /// <summary>
    /// Loads the AlarmActionParamLog rows whose AlarmActionLog_fk matches this entity, and is
    /// excluded from serialization.
    /// </summary>
    [IgnoreDataMember]
    public NeoEntityCollection<AlarmActionParamLog> AlarmActionParamLogs
    {
      get { return GetCollection<AlarmActionParamLog>(o => o.AlarmActionLog_fk); }
    }

    /// <summary>
    /// Starts empty rather than null, so reading MethodName before it is assigned returns an empty
    /// string; Name and NodeName below work the same way.
    /// </summary>
    private string _methodName = string.Empty;

    private string _name = string.Empty;

    private string _nodeName = string.Empty;
  }
}
