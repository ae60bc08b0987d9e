/*
 * Holds one logged alarm as an entity: the dates, operator keys and names, source IPs, and copies
 * of the node, event, queue and type values, each behind a SetProperty setter. The raw date
 * properties take whatever is assigned, and the matching *Local properties convert between local
 * time and UTC. Tools.MinDateTime is passed through unconverted in both directions. Related rows
 * (action logs, detail logs, method calls, history, term) are queried through Context when read,
 * and most of those getters return null when the entity has no Context. Refresh merges a freshly
 * loaded copy into this instance field by field, and its bAutoSyncOnly flag narrows the merge to
 * Pk and Version.
 */
using System;
using System.Linq;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.ComponentModel;
using NeoLinq;
using WELNETEC.Support;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// DataContract serialization includes only members marked DataMember, so the derived
    /// properties (Name, the *Local wrappers, the collections and the references) are not
    /// serialized; they are computed again on the receiving side.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class AlarmLog : WelnetecEntity, INamedObject, IContextEntity, INotifyPropertyChanging, INotifyPropertyChanged, IDatabaseEntity, IDatastoreEntity, INamedEntity, IAlarmLog
    {
        /// <summary>
        /// Name reports the alarm type name so the naming interfaces show the type of alarm; any
        /// assignment through Name throws NotSupportedException, so set AlarmTypeName instead.
        /// </summary>
        public string Name
        {
            get
            {
                return AlarmTypeName;
            }
            set
            {
                throw new NotSupportedException(); 
            }

        }
    
        /// <summary>
        /// The getter has no other branch, so an alarm log is never reported as deleted through
        /// this member.
        /// </summary>
        public bool IsDeleted
        {
            get
            {
                return false;  
            }
        }

        /// <summary>
        /// Every alarm log reports 0 here, so callers that compare creation versions cannot tell
        /// two alarm logs apart this way.
        /// </summary>
        public long CreateVersion
        {
            get
            {
                return 0;  // can't do this for an alarmlog.
            }
        }

        /// <summary>
        /// A new collection is built on every read, from a query over AlarmActionLog rows whose
        /// AlarmLog_fk equals this Pk and whose TriggerCode is one of five trigger codes; both
        /// sides are cast to int so the enum values are compared as numbers. AlarmActionLogs below
        /// returns every action log for the alarm with no trigger filter.
        /// </summary>
        public NeoEntityCollection<AlarmActionLog> ManualMethods
        {
            get
            {
                // Without a context there is no table to query, so callers must check for null
                // rather than expect an empty collection.
                if (Context == null)
                {
                    return null;
                }

                return new NeoEntityCollection<AlarmActionLog>(
                    Context.GetTable<AlarmActionLog>().Where(
                        o => o.AlarmLog_fk == Pk &&
                            ((int)o.TriggerCode == (int)AbstractTrigger.AlarmProcedureTriggerCode.ManualAction ||
                             (int)o.TriggerCode == (int)AbstractTrigger.AlarmProcedureTriggerCode.AutoAction ||
                             (int)o.TriggerCode == (int)AbstractTrigger.AlarmProcedureTriggerCode.AutoReturn ||
                             (int)o.TriggerCode == (int)AbstractTrigger.AlarmProcedureTriggerCode.AutoIgnore ||
                             (int)o.TriggerCode == (int)AbstractTrigger.AlarmProcedureTriggerCode.TakeOverComplete)));
            }
        }

        public NeoEntityCollection<AlarmDetailLog> AlarmDetails
        {
            get
            {
                if (Context == null)
                {
                    return null;
                }

                // Detail rows are matched on AlarmPK rather than a foreign key named after
                // AlarmLog, and ordered by LogDate ascending, so the oldest entry comes first.
                return new NeoEntityCollection<AlarmDetailLog>(
                    Context.GetTable<AlarmDetailLog>().Where(d => d.AlarmPK == Pk).OrderBy(d => d.LogDate));
            }
        }

        public NeoEntityCollection<MethodCallLog> MethodCalls
        {
            get
            {
                if (Context == null)
                {
                    return null;
                }

                // Method call rows use the same AlarmPK match and the same oldest-first LogDate
                // ordering as AlarmDetails.
                return new NeoEntityCollection<MethodCallLog>(
                    Context.GetTable<MethodCallLog>().Where(d => d.AlarmPK == Pk).OrderBy(d => d.LogDate));
            }
        }

        public NeoEntityCollection<AlarmHistory> AlarmHistory
        {
            get
            {
                if (Context == null)
                {
                    return null;
                }

                // History rows come from Context.GetAlarmHistory for this Pk; no ordering is
                // applied here, so the order is whatever that call returns.
                return new NeoEntityCollection<AlarmHistory>(Context.GetAlarmHistory((this.Pk))); 
            }
        }

        /// <summary>
        /// The getter converts the stored AckDate to local time and the setter converts back to
        /// UTC. For example, with a local offset of +02:00, assigning 10:00 local stores 08:00, and
        /// reading returns 10:00 again. The Tools.MinDateTime sentinel is copied unchanged both
        /// ways, so an unset date is not shifted by the offset and still compares equal to the
        /// sentinel.
        /// </summary>
        public DateTime AckDateLocal
        {
            get
            {
                if (AckDate == Tools.MinDateTime)
                {
                    return AckDate;
                }
                return AckDate.ToLocalTime();
            }
            set
            {
                if (value == Tools.MinDateTime)
                {
                    AckDate = value;
                }
                else
                {
                    AckDate = (value).ToUniversalTime();
                }
            }
        }

        /// <summary>
        /// This wrapper has no setter, so TakeOverDate has to be assigned directly, already in UTC.
        /// </summary>
        public DateTime TakeOverDateLocal
        {
            get
            {
                if (TakeOverDate == Tools.MinDateTime)
                {
                    return TakeOverDate;
                }
                return TakeOverDate.ToLocalTime();
            }
        }

        /// <summary>
        /// Same sentinel pass-through and UTC round trip as AckDateLocal, applied to ActivatedDate.
        /// </summary>
        public DateTime ActivatedDateLocal
        {
            get
            {
                if (ActivatedDate == Tools.MinDateTime)
                {
                    return ActivatedDate;
                }
                return ActivatedDate.ToLocalTime();
            }
            set
            {
                if (value == Tools.MinDateTime)
                {
                    ActivatedDate = value;
                }
                else
                {
                    ActivatedDate = (value).ToUniversalTime();
                }
            }
        }

        /// <summary>
        /// Reading a non-sentinel CloseDate gives local time; writing a local value stores its UTC
        /// equivalent.
        /// </summary>
        public DateTime CloseDateLocal
        {
            get
            {
                if (CloseDate == Tools.MinDateTime)
                {
                    return CloseDate;
                }
                return CloseDate.ToLocalTime();
            }
            set
            {
                if (value == Tools.MinDateTime)
                {
                    CloseDate = value;
                }
                else
                {
                    CloseDate = (value).ToUniversalTime();
                }
            }
        }

        /// <summary>
        /// Same conversion rules for DeactivatedDate; only a value equal to Tools.MinDateTime is
        /// stored as is.
        /// </summary>
        public DateTime DeactivatedDateLocal
        {
            get
            {
                if (DeactivatedDate == Tools.MinDateTime)
                {
                    return DeactivatedDate;
                }
                return DeactivatedDate.ToLocalTime();
            }
            set
            {
                if (value == Tools.MinDateTime)
                {
                    DeactivatedDate = value;
                }
                else
                {
                    DeactivatedDate = (value).ToUniversalTime();
                }
            }
        }

        /// <summary>
        /// LogDateLocal feeds and reads LogDate with the same local/UTC conversion.
        /// </summary>
        public DateTime LogDateLocal
        {
            get
            {
                if (LogDate == Tools.MinDateTime)
                {
                    return LogDate;
                }
                return LogDate.ToLocalTime();
            }
            set
            {
                if (value == Tools.MinDateTime)
                {
                    LogDate = value;
                }
                else
                {
                    // ToUniversalTime treats a value of kind Unspecified as local time, and leaves
                    // a value already of kind Utc unchanged, so passing a UTC value here stores it
                    // as given.
                    LogDate = (value).ToUniversalTime();
                }
            }
        }

        /// <summary>
        /// Same pattern for ResetDate: the sentinel passes through, and other values are converted.
        /// </summary>
        public DateTime ResetDateLocal
        {
            get
            {
                if (ResetDate == Tools.MinDateTime)
                {
                    return ResetDate;
                }
                return ResetDate.ToLocalTime();
            }
            set
            {
                if (value == Tools.MinDateTime)
                {
                    ResetDate = value;
                }
                else
                {
                    ResetDate = (value).ToUniversalTime();
                }
            }
        }

        /// <summary>
        /// Same pattern for SourceDate, with the conversion symmetric between getter and setter.
        /// </summary>
        public DateTime SourceDateLocal
        {
            get
            {
                if (SourceDate == Tools.MinDateTime)
                {
                    return SourceDate;
                }
                return SourceDate.ToLocalTime();
            }
            set
            {
                if (value == Tools.MinDateTime)
                {
                    SourceDate = value;
                }
                else
                {
                    SourceDate = (value).ToUniversalTime();
                }
            }
        }

        public string NodePathName
        {
            get
            {
                // The node is looked up through MainDB.Nodes, not through this entity's Context,
                // so this works even when Context is null.
                Node node = MainDB.Nodes.FindEntityById(NodePK, false);
                // Returns an empty string, not null, when no node matches NodePK or the node is
                // marked deleted.
                return node != null && !node.IsDeleted ? node.TreePathName : "";
            }
        }

        #region Associated entity object links

        /// <summary>
        /// Each reference property hands its cache field to GetReference by ref, together with the
        /// stored key, so GetReference can fill in the cached entity for the PK in _nodePK.
        /// </summary>
        private Node _nodeRef;
        public Node Node
        {
            get
            {
                return GetReference(ref _nodeRef, _nodePK);
            }
        }
        private AlarmQueue _alarmQueueRef;
        public AlarmQueue AlarmQueue
        {
            get
            {
                // The queue is resolved from _alarmQueuePK into _alarmQueueRef in the same way.
                return GetReference(ref _alarmQueueRef, _alarmQueuePK);
            }
        }
        private AlarmType _alarmTypeRef;
        public AlarmType AlarmType
        {
            get
            {
                // The alarm type is resolved from _alarmTypePK into _alarmTypeRef in the same way.
                return GetReference(ref _alarmTypeRef, _alarmTypePK);
            }
        }
        private Term _termRef;
        public Term Term
        {
            get
            {
                // The term is loaded only when none is cached, a Context exists, and both NodePK
                // and EventPK are nonzero. If no term matches, the field stays null and the query
                // runs again on the next read; once a term is found, later reads return the cached
                // one.
                if (_termRef == null && Context != null && NodePK != 0 && EventPK != 0)
                {
                    // FirstOrDefault takes the first term matching both the node and the event, so
                    // if several match, only one is ever used.
                    _termRef = Context.GetTable<Term>().FirstOrDefault(term => term.Node_fk == NodePK && term.Event_fk == EventPK);
                }
                return _termRef;
            }
        }

        #endregion

        /// <summary>
        /// Number of times alarm has occurred in total
        /// </summary>
        public int AlarmOccurrences
        {
            get
            {
                // The first occurrence is not counted in RecycleCount. For example, RecycleCount 0
                // gives 1 occurrence, and RecycleCount 2 gives 3.
                return RecycleCount + 1;
            }
        }


        /// <summary>
        /// Implementation of the entity interface.
        /// </summary>
        protected override int EntityId
        {
            get
            {
                // The base class identifies this entity by Pk, so changing Pk changes the entity's
                // identity.
                return Pk;
            }
            set
            {
                Pk = value; // note: value should be of the same type as pk!!!
            }
        }
        /// <summary>
        /// Each field is compared between this instance and the original snapshot with
        /// NeoCompare.Compare, and the fresh value is taken only where that call returns true. With
        /// bAutoSyncOnly set, every check except those for Pk and Version is skipped. Object
        /// references cached in _nodeRef, _alarmQueueRef, _alarmTypeRef and _termRef are not
        /// touched here.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            // Both casts throw InvalidCastException if either argument is not an AlarmLog.
            AlarmLog original = (AlarmLog)originalEntity;
            AlarmLog fresh = (AlarmLog)freshEntity;

            if (!bAutoSyncOnly && NeoCompare.Compare((DateTime)AckDate, (DateTime)original.AckDate))
            {
                AckDate = fresh.AckDate;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((string)AckOperatorName, (string)original.AckOperatorName))
            {
                AckOperatorName = fresh.AckOperatorName;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((int)AckOperatorPK, (int)original.AckOperatorPK))
            {
                AckOperatorPK = fresh.AckOperatorPK;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((string)AckSourceIP, (string)original.AckSourceIP))
            {
                AckSourceIP = fresh.AckSourceIP;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((DateTime)ActivatedDate, (DateTime)original.ActivatedDate))
            {
                ActivatedDate = fresh.ActivatedDate;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((string)AlarmQueueName, (string)original.AlarmQueueName))
            {
                AlarmQueueName = fresh.AlarmQueueName;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((int)AlarmQueuePK, (int)original.AlarmQueuePK))
            {
                AlarmQueuePK = fresh.AlarmQueuePK;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((string)AlarmTypeName, (string)original.AlarmTypeName))
            {
                AlarmTypeName = fresh.AlarmTypeName;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((int)AlarmTypePK, (int)original.AlarmTypePK))
            {
                AlarmTypePK = fresh.AlarmTypePK;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((DateTime)CloseDate, (DateTime)original.CloseDate))
            {
                CloseDate = fresh.CloseDate;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((string)CloseOperatorName, (string)original.CloseOperatorName))
            {
                CloseOperatorName = fresh.CloseOperatorName;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((int)CloseOperatorPK, (int)original.CloseOperatorPK))
            {
                CloseOperatorPK = fresh.CloseOperatorPK;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((string)CloseSourceIP, (string)original.CloseSourceIP))
            {
                CloseSourceIP = fresh.CloseSourceIP;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((DateTime)DeactivatedDate, (DateTime)original.DeactivatedDate))
            {
                DeactivatedDate = fresh.DeactivatedDate;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((string)EventName, (string)original.EventName))
            {
                EventName = fresh.EventName;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((int)EventPK, (int)original.EventPK))
            {
                EventPK = fresh.EventPK;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((string)EventText, (string)original.EventText))
            {
                EventText = fresh.EventText;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((int)EventValue, (int)original.EventValue))
            {
                EventValue = fresh.EventValue;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((DateTime)LogDate, (DateTime)original.LogDate))
            {
                LogDate = fresh.LogDate;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((string)NodeDescription, (string)original.NodeDescription))
            {
                NodeDescription = fresh.NodeDescription;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((string)NodeLabel, (string)original.NodeLabel))
            {
                NodeLabel = fresh.NodeLabel;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((string)NodeName, (string)original.NodeName))
            {
                NodeName = fresh.NodeName;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((int)NodePK, (int)original.NodePK))
            {
                NodePK = fresh.NodePK;
            }
            // Pk is outside the bAutoSyncOnly gate, so the key is synced even in auto-sync-only
            // mode.
            if (NeoCompare.Compare((int)Pk, (int)original.Pk))
            {
                Pk = fresh.Pk;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((int)Priority, (int)original.Priority))
            {
                Priority = fresh.Priority;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((int)RecycleCount, (int)original.RecycleCount))
            {
                RecycleCount = fresh.RecycleCount;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((DateTime)ResetDate, (DateTime)original.ResetDate))
            {
                ResetDate = fresh.ResetDate;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((string)ResetOperatorName, (string)original.ResetOperatorName))
            {
                ResetOperatorName = fresh.ResetOperatorName;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((int)ResetOperatorPK, (int)original.ResetOperatorPK))
            {
                ResetOperatorPK = fresh.ResetOperatorPK;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((string)ResetSourceIP, (string)original.ResetSourceIP))
            {
                ResetSourceIP = fresh.ResetSourceIP;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((DateTime)SourceDate, (DateTime)original.SourceDate))
            {
                SourceDate = fresh.SourceDate;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((int)SourceOperatorPK, (int)original.SourceOperatorPK))
            {
                SourceOperatorPK = fresh.SourceOperatorPK;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((string)SourcePersonName, (string)original.SourcePersonName))
            {
                SourcePersonName = fresh.SourcePersonName;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((int)SourceUserPK, (int)original.SourceUserPK))
            {
                SourceUserPK = fresh.SourceUserPK;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((DateTime)TakeOverDate, (DateTime)original.TakeOverDate))
            {
                TakeOverDate = fresh.TakeOverDate;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((string)TakeOverOperatorName, (string)original.TakeOverOperatorName))
            {
                TakeOverOperatorName = fresh.TakeOverOperatorName;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((int)TakeOverOperatorPK, (int)original.TakeOverOperatorPK))
            {
                TakeOverOperatorPK = fresh.TakeOverOperatorPK;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare((string)TakeOverSourceIP, (string)original.TakeOverSourceIP))
            {
                TakeOverSourceIP = fresh.TakeOverSourceIP;
            }
            // TestMode is a bool, so the bool comparison is used; like the other data fields, it
            // is skipped when bAutoSyncOnly is set.
            if (!bAutoSyncOnly && NeoCompare.Compare((bool)TestMode, (bool)original.TestMode))
            {
                TestMode = fresh.TestMode;
            }
            // Version is also outside the gate. Its setter is private, so this method, inside the
            // class, is the only code here that assigns it.
            if (NeoCompare.Compare((long)Version, (long)original.Version))
            {
                Version = fresh.Version;
            }
        }

        /// <summary>
        /// String fields start as String.Empty, so these properties read as "" rather than null
        /// before they are first assigned.
        /// </summary>
        private string _ackOperatorName = String.Empty;
        private string _ackSourceIP = String.Empty;
        private string _alarmQueueName = String.Empty;
        private string _alarmTypeName = String.Empty;
        private string _closeOperatorName = String.Empty;
        private string _closeSourceIP = String.Empty;
        private string _eventName = String.Empty;
        private string _eventText = String.Empty;
        private string _nodeDescription = String.Empty;
        private string _nodeLabel = String.Empty;
        private string _nodeName = String.Empty;
        private string _resetOperatorName = String.Empty;
        private string _resetSourceIP = String.Empty;
        private string _sourcePersonName = String.Empty;
        private string _takeOverOperatorName = String.Empty;

        /// <summary>
        /// Every data setter goes through SetProperty with the property's own name as a literal, so
        /// renaming a property also needs that string changed to keep them matching.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public DateTime AckDate
        {
            get { return _ackDate; }
            set { SetProperty(ref _ackDate, value, "AckDate"); }
        }

        [System.Runtime.Serialization.DataMember]
        public string AckOperatorName
        {
            get { return _ackOperatorName; }
            // Operator names and IPs are stored as plain strings alongside the operator keys, so
            // the name reads as it was when stored, independent of the operator's current record.
            set { SetProperty(ref _ackOperatorName, value, "AckOperatorName"); }
        }

        [System.Runtime.Serialization.DataMember]
        public int AckOperatorPK
        {
            get { return _ackOperatorPK; }
            set { SetProperty(ref _ackOperatorPK, value, "AckOperatorPK"); }
        }

        [System.Runtime.Serialization.DataMember]
        public string AckSourceIP
        {
            get { return _ackSourceIP; }
            set { SetProperty(ref _ackSourceIP, value, "AckSourceIP"); }
        }

        [System.Runtime.Serialization.DataMember]
        public DateTime ActivatedDate
        {
            get { return _activatedDate; }
            set { SetProperty(ref _activatedDate, value, "ActivatedDate"); }
        }

        [System.Runtime.Serialization.DataMember]
        public string AlarmQueueName
        {
            get { return _alarmQueueName; }
            set { SetProperty(ref _alarmQueueName, value, "AlarmQueueName"); }
        }

        [System.Runtime.Serialization.DataMember]
        public int AlarmQueuePK
        {
            get { return _alarmQueuePK; }
            set { SetProperty(ref _alarmQueuePK, value, "AlarmQueuePK"); }
        }

        [System.Runtime.Serialization.DataMember]
        public string AlarmTypeName
        {
            get { return _alarmTypeName; }
            set { SetProperty(ref _alarmTypeName, value, "AlarmTypeName"); }
        }

        [System.Runtime.Serialization.DataMember]
        public int AlarmTypePK
        {
            get { return _alarmTypePK; }
            set { SetProperty(ref _alarmTypePK, value, "AlarmTypePK"); }
        }

        [System.Runtime.Serialization.DataMember]
        public DateTime CloseDate
        {
            get { return _closeDate; }
            set { SetProperty(ref _closeDate, value, "CloseDate"); }
        }

        [System.Runtime.Serialization.DataMember]
        public string CloseOperatorName
        {
            get { return _closeOperatorName; }
            set { SetProperty(ref _closeOperatorName, value, "CloseOperatorName"); }
        }

        [System.Runtime.Serialization.DataMember]
        public int CloseOperatorPK
        {
            get { return _closeOperatorPK; }
            set { SetProperty(ref _closeOperatorPK, value, "CloseOperatorPK"); }
        }

        [System.Runtime.Serialization.DataMember]
        public string CloseSourceIP
        {
            get { return _closeSourceIP; }
            set { SetProperty(ref _closeSourceIP, value, "CloseSourceIP"); }
        }

        [System.Runtime.Serialization.DataMember]
        public DateTime DeactivatedDate
        {
            get { return _deactivatedDate; }
            set { SetProperty(ref _deactivatedDate, value, "DeactivatedDate"); }
        }

        [System.Runtime.Serialization.DataMember]
        public string EventName
        {
            get { return _eventName; }
            set { SetProperty(ref _eventName, value, "EventName"); }
        }

        [System.Runtime.Serialization.DataMember]
        public int EventPK
        {
            get { return _eventPK; }
            set { SetProperty(ref _eventPK, value, "EventPK"); }
        }

        [System.Runtime.Serialization.DataMember]
        public string EventText
        {
            get { return _eventText; }
            set { SetProperty(ref _eventText, value, "EventText"); }
        }

        [System.Runtime.Serialization.DataMember]
        public int EventValue
        {
            get { return _eventValue; }
            set { SetProperty(ref _eventValue, value, "EventValue"); }
        }

        [System.Runtime.Serialization.DataMember]
        public DateTime LogDate
        {
            get { return _logDate; }
            set { SetProperty(ref _logDate, value, "LogDate"); }
        }

        [System.Runtime.Serialization.DataMember]
        public string NodeDescription
        {
            get { return _nodeDescription; }
            set { SetProperty(ref _nodeDescription, value, "NodeDescription"); }
        }

        [System.Runtime.Serialization.DataMember]
        public string NodeLabel
        {
            get { return _nodeLabel; }
            set { SetProperty(ref _nodeLabel, value, "NodeLabel"); }
        }

        [System.Runtime.Serialization.DataMember]
        public string NodeName
        {
            get { return _nodeName; }
            set { SetProperty(ref _nodeName, value, "NodeName"); }
        }

        [System.Runtime.Serialization.DataMember]
        public int NodePK
        {
            get { return _nodePK; }
            set { SetProperty(ref _nodePK, value, "NodePK"); }
        }

        /// <summary>
        /// Pk is the key that ManualMethods, AlarmDetails, MethodCalls, AlarmHistory,
        /// AlarmActionLogs and EntityId all use.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public int Pk
        {
            get { return _pk; }
            set { SetProperty(ref _pk, value, "Pk"); }
        }

        [System.Runtime.Serialization.DataMember]
        public int Priority
        {
            get { return _priority; }
            set { SetProperty(ref _priority, value, "Priority"); }
        }

        [System.Runtime.Serialization.DataMember]
        public int RecycleCount
        {
            get { return _recycleCount; }
            // RecycleCount is the base for AlarmOccurrences, which adds one.
            set { SetProperty(ref _recycleCount, value, "RecycleCount"); }
        }

        [System.Runtime.Serialization.DataMember]
        public DateTime ResetDate
        {
            get { return _resetDate; }
            set { SetProperty(ref _resetDate, value, "ResetDate"); }
        }

        [System.Runtime.Serialization.DataMember]
        public string ResetOperatorName
        {
            get { return _resetOperatorName; }
            set { SetProperty(ref _resetOperatorName, value, "ResetOperatorName"); }
        }

        [System.Runtime.Serialization.DataMember]
        public int ResetOperatorPK
        {
            get { return _resetOperatorPK; }
            set { SetProperty(ref _resetOperatorPK, value, "ResetOperatorPK"); }
        }

        [System.Runtime.Serialization.DataMember]
        public string ResetSourceIP
        {
            get { return _resetSourceIP; }
            set { SetProperty(ref _resetSourceIP, value, "ResetSourceIP"); }
        }

        [System.Runtime.Serialization.DataMember]
        public DateTime SourceDate
        {
            get { return _sourceDate; }
            set { SetProperty(ref _sourceDate, value, "SourceDate"); }
        }

        [System.Runtime.Serialization.DataMember]
        public int SourceOperatorPK
        {
            get { return _sourceOperatorPK; }
            set { SetProperty(ref _sourceOperatorPK, value, "SourceOperatorPK"); }
        }

        [System.Runtime.Serialization.DataMember]
        public string SourcePersonName
        {
            get { return _sourcePersonName; }
            set { SetProperty(ref _sourcePersonName, value, "SourcePersonName"); }
        }

        [System.Runtime.Serialization.DataMember]
        public int SourceUserPK
        {
            get { return _sourceUserPK; }
            set { SetProperty(ref _sourceUserPK, value, "SourceUserPK"); }
        }

        [System.Runtime.Serialization.DataMember]
        public DateTime TakeOverDate
        {
            get { return _takeOverDate; }
            set { SetProperty(ref _takeOverDate, value, "TakeOverDate"); }
        }

        [System.Runtime.Serialization.DataMember]
        public string TakeOverOperatorName
        {
            get { return _takeOverOperatorName; }
            set { SetProperty(ref _takeOverOperatorName, value, "TakeOverOperatorName"); }
        }

        [System.Runtime.Serialization.DataMember]
        public int TakeOverOperatorPK
        {
            get { return _takeOverOperatorPK; }
            set { SetProperty(ref _takeOverOperatorPK, value, "TakeOverOperatorPK"); }
        }

        [System.Runtime.Serialization.DataMember]
        public string TakeOverSourceIP
        {
            get { return _takeOverSourceIP; }
            set { SetProperty(ref _takeOverSourceIP, value, "TakeOverSourceIP"); }
        }

        [System.Runtime.Serialization.DataMember]
        public bool TestMode
        {
            get { return _testMode; }
            set { SetProperty(ref _testMode, value, "TestMode"); }
        }

        [System.Runtime.Serialization.DataMember]
        public long Version
        {
            get { return _version; }
            // Code outside this class cannot set Version; inside the class only Refresh assigns
            // it.
            private set { SetProperty(ref _version, value, "Version"); }
        }

        /// <summary>
        /// Value-type fields start at their defaults (0, false, and default(DateTime) for dates)
        /// until they are assigned.
        /// </summary>
        private DateTime _ackDate;
        private int _ackOperatorPK;
        private DateTime _activatedDate;
        private int _alarmQueuePK;
        private int _alarmTypePK;
        private DateTime _closeDate;
        private int _closeOperatorPK;
        private DateTime _deactivatedDate;
        private int _eventPK;
        private int _eventValue;
        private DateTime _logDate;
        private int _nodePK;
        private int _pk;
        private int _priority;
        private int _recycleCount;
        private DateTime _resetDate;
        private int _resetOperatorPK;
        private DateTime _sourceDate;
        private int _sourceOperatorPK;
        private int _sourceUserPK;
        private DateTime _takeOverDate;
        private int _takeOverOperatorPK;
        /// <summary>
        /// Unlike the other string fields, this one has no initializer, so TakeOverSourceIP reads
        /// null until it is set.
        /// </summary>
        private string _takeOverSourceIP;
        private bool _testMode;
        private long _version;

        /// <summary>
        /// IgnoreDataMember keeps this collection out of serialization. GetCollection selects
        /// action logs by AlarmLog_fk, without the trigger-code filter that ManualMethods applies.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        public NeoEntityCollection<AlarmActionLog> AlarmActionLogs 
        { 
            get
            {
                return GetCollection<AlarmActionLog>(o => o.AlarmLog_fk); 
            }
        }
    }
}
