/*
 * Holds one alarm record, with its activation data and its acknowledge, de-acknowledge, reset,
 * take-over and close steps, each stamped with a date, an operator name and PK, and a source IP.
 * The UserState value alone decides which of those actions the alarm offers, and the local-time
 * properties turn the stored dates for display. Refresh merges a freshly loaded copy of the same
 * alarm into this instance, property by property, against an original snapshot. Each foreign key
 * is paired with a lazily resolved reference field, and child AlarmAction and MethodCall rows are
 * exposed as collections keyed on their Alarm_fk.
 */
using NeoLinq;
using WELNETEC.Support;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Abstractions.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// A class containing all the persisted alarm history and alarms currently active.
    /// </summary>
    [DataContract]
    public class Alarm : WelnetecEntity,
        IAreaOfResponsibilityObject, IAlarm
    {

        /// <summary>
        /// Indicates if the user can acknowledge the alarm.
        /// </summary>
        public bool IsAckable { get { return UserState == AlarmUserState.New; } }

        /// <summary>
        /// Indicates if the user can reset the alarm.
        /// </summary>
        public bool IsResetable { get { return UserState == AlarmUserState.Resettable; } }

        /// <summary>
        /// Indicates if the user can close the alarm.
        /// </summary>
        public bool IsClosable { get { return UserState == AlarmUserState.Closable; } }

        /// <summary>
        /// Indicates if the user can de-acknowledge the alarm.
        /// </summary>
        public bool IsDeAckable
        {
            get
            {
                // Because && binds tighter than ||, this reads as Acknowledged, or else Resettable
                // together with the two inequality checks. When UserState is Resettable both
                // inequalities also hold, so the result is true for exactly the Acknowledged and
                // Resettable states and false for New, Closable and Closed.
                return UserState == AlarmUserState.Acknowledged ||
                       UserState == AlarmUserState.Resettable &&
                       UserState != AlarmUserState.Closable &&
                       UserState != AlarmUserState.Closed;
            }
        }

        /// <summary>
        /// The explicit IAlarm member collapses the nullable Active to a plain bool, so a null
        /// (unknown) activity state is reported through the interface as inactive. Callers holding
        /// an Alarm rather than an IAlarm still see the nullable value.
        /// </summary>
        bool IAlarm.Active => Active ?? false;

        /// <summary>
        /// Indicates if the user can take over the alarm.
        /// </summary>
        public bool CanTakeOver { get { return UserState != AlarmUserState.New && UserState != AlarmUserState.Closed; } }
        
        /// <summary>
        /// The date the alarm was activated in the local timezone.
        /// </summary>
        public DateTime ActivatedDateLocal { get { return ActivatedDate.ToLocalTime(); } }
        
        /// <summary>
        /// The source date in the local timezone.
        /// </summary>
        public DateTime SourceDateLocal { get { return SourceDate.ToLocalTime(); } }
        
        /// <summary>
        /// Gets the de-activated date in local time.
        /// </summary>
        public DateTime? DeactivatedDateLocal => DeactivatedDate == Tools.MinDateTime ? (DateTime?)null : DeactivatedDate.ToLocalTime();

        /// <summary>
        /// The acknowledge date in the local timezone.
        /// </summary>
        public DateTime? AckDateLocal { get { return AckDate?.ToLocalTime(); } }
        
        /// <summary>
        /// The reset date in the local timezone.
        /// </summary>
        public DateTime? ResetDateLocal { get { return ResetDate?.ToLocalTime(); } }
        
        /// <summary>
        /// The closed date in the local timezone.
        /// </summary>
        public DateTime? CloseDateLocal { get { return CloseDate?.ToLocalTime(); } }
        

        /// <summary>
        /// Any <see cref="AlarmAction"/>s that are already executed and is returned as a delayed Query.
        /// </summary>
        public IEnumerable<AlarmAction> GetExecutedAlarmActionsQuery()
        {
            // The cast means AlarmActions must also implement IQueryable<AlarmAction>, or an
            // InvalidCastException is thrown here. Nothing runs until the result is enumerated, so
            // the ExecutedDate filter is applied at that time and sees the rows present then, not
            // those present when this method was called.
            return ((IQueryable<AlarmAction>)AlarmActions).Where(aa => aa.ExecutedDate != null);
        }

        #region IAlarm

        /// <summary>
        /// A string used for displaying indicating the current alarm status, such as,
        /// ? - Invalid,
        /// A - Acknowledged,
        /// R - Reset,
        /// C - Closed
        /// </summary>
        public string PrefixSymbol
        {
            get
            {
                return _prefixSymbol;
            }
            set
            {
                _prefixSymbol = value;
            }
        }

        /// <summary>
        /// Like PrefixSymbol, this is a plain field-backed property with no DataMember attribute
        /// and no SetProperty call, so it is neither serialized nor merged by Refresh and stays
        /// local to this instance.
        /// </summary>
        public bool IsSelectedAlarm
        {
            get
            {
                return _isSelectedAlarm;
            }
            set
            {
                _isSelectedAlarm = value;
            }
        }

        #endregion IAlarm

        #region IDatastoreObject Implementation

        /// <summary>
        /// The base class reaches the entity's identity through this override, so reading or
        /// writing EntityId is the same as reading or writing Pk.
        /// </summary>
        protected override int EntityId { get { return Pk; } set { Pk = value; } }

        #endregion IDatastoreObject Implementation

        #region IDatastoreEntity Implementation

        /// <summary>
        /// Each persisted property is overwritten with the value from freshEntity only when
        /// NeoCompare.Compare of its current value and the value in originalEntity returns true.
        /// With bAutoSyncOnly false every persisted property is considered; with it true only
        /// Active, CreateVersion, LastChanged, Pk, UserState and Version are, and all other
        /// properties keep their current values whatever the fresh copy holds.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            // Both arguments must be Alarm instances; any other IContextEntity makes these casts
            // throw InvalidCastException before a single property is changed.
            Alarm originalEntityAlarm = (Alarm)originalEntity;
            Alarm freshEntityAlarm = (Alarm)freshEntity;

            // Worked case: if AckDate is currently null, the original snapshot also holds null and
            // the fresh copy holds a date, then AckDate takes that date whenever Compare returns
            // true for the pair (null, null). If Compare returns false, the current value is kept.
            if (!bAutoSyncOnly && NeoCompare.Compare(AckDate, originalEntityAlarm.AckDate))
                AckDate = freshEntityAlarm.AckDate;
            if (!bAutoSyncOnly && NeoCompare.Compare(AckOperatorName, originalEntityAlarm.AckOperatorName))
                AckOperatorName = freshEntityAlarm.AckOperatorName;
            if (!bAutoSyncOnly && NeoCompare.Compare(AckOperatorPK, originalEntityAlarm.AckOperatorPK))
                AckOperatorPK = freshEntityAlarm.AckOperatorPK;
            if (!bAutoSyncOnly && NeoCompare.Compare(AckSourceIP, originalEntityAlarm.AckSourceIP))
                AckSourceIP = freshEntityAlarm.AckSourceIP;
            if (!bAutoSyncOnly && NeoCompare.Compare(ActivatedDate, originalEntityAlarm.ActivatedDate))
                ActivatedDate = freshEntityAlarm.ActivatedDate;
            // Active carries no bAutoSyncOnly guard, so it is one of the six properties updated
            // even during an auto-sync-only refresh. Because it goes through the private setter,
            // Refresh is one of the places within this class where it can change.
            if (NeoCompare.Compare(Active, originalEntityAlarm.Active))
                Active = freshEntityAlarm.Active;
            if (!bAutoSyncOnly && NeoCompare.Compare(AlarmFlags, originalEntityAlarm.AlarmFlags))
                AlarmFlags = freshEntityAlarm.AlarmFlags;
            // Foreign keys are assigned through their public setters, so SetForeignKey receives
            // the cached AlarmQueue reference field along with the new key value.
            if (!bAutoSyncOnly && NeoCompare.Compare(AlarmQueue_fk, originalEntityAlarm.AlarmQueue_fk))
                AlarmQueue_fk = freshEntityAlarm.AlarmQueue_fk;
            if (!bAutoSyncOnly && NeoCompare.Compare(AlarmType_fk, originalEntityAlarm.AlarmType_fk))
                AlarmType_fk = freshEntityAlarm.AlarmType_fk;
            if (!bAutoSyncOnly && NeoCompare.Compare(CloseDate, originalEntityAlarm.CloseDate))
                CloseDate = freshEntityAlarm.CloseDate;
            if (!bAutoSyncOnly && NeoCompare.Compare(CloseOperatorName, originalEntityAlarm.CloseOperatorName))
                CloseOperatorName = freshEntityAlarm.CloseOperatorName;
            if (!bAutoSyncOnly && NeoCompare.Compare(CloseOperatorPK, originalEntityAlarm.CloseOperatorPK))
                CloseOperatorPK = freshEntityAlarm.CloseOperatorPK;
            if (!bAutoSyncOnly && NeoCompare.Compare(CloseSourceIP, originalEntityAlarm.CloseSourceIP))
                CloseSourceIP = freshEntityAlarm.CloseSourceIP;
            if (!bAutoSyncOnly && NeoCompare.Compare(Cookie, originalEntityAlarm.Cookie))
                Cookie = freshEntityAlarm.Cookie;
            // CreateVersion, LastChanged, Pk and Version are unguarded like Active; together with
            // UserState they make up the whole of what an auto-sync-only refresh can change.
            if (NeoCompare.Compare(CreateVersion, originalEntityAlarm.CreateVersion))
                CreateVersion = freshEntityAlarm.CreateVersion;
            if (!bAutoSyncOnly && NeoCompare.Compare(DeAckDate, originalEntityAlarm.DeAckDate))
                DeAckDate = freshEntityAlarm.DeAckDate;
            if (!bAutoSyncOnly && NeoCompare.Compare(DeAckOperatorName, originalEntityAlarm.DeAckOperatorName))
                DeAckOperatorName = freshEntityAlarm.DeAckOperatorName;
            if (!bAutoSyncOnly && NeoCompare.Compare(DeAckOperatorPK, originalEntityAlarm.DeAckOperatorPK))
                DeAckOperatorPK = freshEntityAlarm.DeAckOperatorPK;
            if (!bAutoSyncOnly && NeoCompare.Compare(DeAckSourceIP, originalEntityAlarm.DeAckSourceIP))
                DeAckSourceIP = freshEntityAlarm.DeAckSourceIP;
            if (!bAutoSyncOnly && NeoCompare.Compare(DeactivatedDate, originalEntityAlarm.DeactivatedDate))
                DeactivatedDate = freshEntityAlarm.DeactivatedDate;
            if (!bAutoSyncOnly && NeoCompare.Compare(EventText, originalEntityAlarm.EventText))
                EventText = freshEntityAlarm.EventText;
            if (!bAutoSyncOnly && NeoCompare.Compare(EventValue, originalEntityAlarm.EventValue))
                EventValue = freshEntityAlarm.EventValue;
            if (!bAutoSyncOnly && NeoCompare.Compare(IsCommandInit, originalEntityAlarm.IsCommandInit))
                IsCommandInit = freshEntityAlarm.IsCommandInit;
            if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, originalEntityAlarm.IsDeleted))
                IsDeleted = freshEntityAlarm.IsDeleted;
            if (NeoCompare.Compare(LastChanged, originalEntityAlarm.LastChanged))
                LastChanged = freshEntityAlarm.LastChanged;
            // Pk is assigned through its private setter, and that in turn changes EntityId, which
            // reads Pk.
            if (NeoCompare.Compare(Pk, originalEntityAlarm.Pk))
                Pk = freshEntityAlarm.Pk;
            if (!bAutoSyncOnly && NeoCompare.Compare(Priority, originalEntityAlarm.Priority))
                Priority = freshEntityAlarm.Priority;
            if (!bAutoSyncOnly && NeoCompare.Compare(ReactivatedDate, originalEntityAlarm.ReactivatedDate))
                ReactivatedDate = freshEntityAlarm.ReactivatedDate;
            if (!bAutoSyncOnly && NeoCompare.Compare(RecycleCount, originalEntityAlarm.RecycleCount))
                RecycleCount = freshEntityAlarm.RecycleCount;
            if (!bAutoSyncOnly && NeoCompare.Compare(ResetDate, originalEntityAlarm.ResetDate))
                ResetDate = freshEntityAlarm.ResetDate;
            if (!bAutoSyncOnly && NeoCompare.Compare(ResetOperatorName, originalEntityAlarm.ResetOperatorName))
                ResetOperatorName = freshEntityAlarm.ResetOperatorName;
            if (!bAutoSyncOnly && NeoCompare.Compare(ResetOperatorPK, originalEntityAlarm.ResetOperatorPK))
                ResetOperatorPK = freshEntityAlarm.ResetOperatorPK;
            if (!bAutoSyncOnly && NeoCompare.Compare(ResetSourceIP, originalEntityAlarm.ResetSourceIP))
                ResetSourceIP = freshEntityAlarm.ResetSourceIP;
            if (!bAutoSyncOnly && NeoCompare.Compare(SourceDate, originalEntityAlarm.SourceDate))
                SourceDate = freshEntityAlarm.SourceDate;
            if (!bAutoSyncOnly && NeoCompare.Compare(SourceOperatorPK, originalEntityAlarm.SourceOperatorPK))
                SourceOperatorPK = freshEntityAlarm.SourceOperatorPK;
            if (!bAutoSyncOnly && NeoCompare.Compare(SourcePersonName, originalEntityAlarm.SourcePersonName))
                SourcePersonName = freshEntityAlarm.SourcePersonName;
            if (!bAutoSyncOnly && NeoCompare.Compare(SourceUserPK, originalEntityAlarm.SourceUserPK))
                SourceUserPK = freshEntityAlarm.SourceUserPK;
            if (!bAutoSyncOnly && NeoCompare.Compare(TakeOverDate, originalEntityAlarm.TakeOverDate))
                TakeOverDate = freshEntityAlarm.TakeOverDate;
            if (!bAutoSyncOnly && NeoCompare.Compare(TakeOverOperatorName, originalEntityAlarm.TakeOverOperatorName))
                TakeOverOperatorName = freshEntityAlarm.TakeOverOperatorName;
            if (!bAutoSyncOnly && NeoCompare.Compare(TakeOverOperatorPK, originalEntityAlarm.TakeOverOperatorPK))
                TakeOverOperatorPK = freshEntityAlarm.TakeOverOperatorPK;
            if (!bAutoSyncOnly && NeoCompare.Compare(TakeOverSourceIP, originalEntityAlarm.TakeOverSourceIP))
                TakeOverSourceIP = freshEntityAlarm.TakeOverSourceIP;
            if (!bAutoSyncOnly && NeoCompare.Compare(Term_fk, originalEntityAlarm.Term_fk))
                Term_fk = freshEntityAlarm.Term_fk;
            if (!bAutoSyncOnly && NeoCompare.Compare(TestMode, originalEntityAlarm.TestMode))
                TestMode = freshEntityAlarm.TestMode;
            // Taking the fresh UserState also changes IsAckable, IsResetable, IsClosable,
            // IsDeAckable and CanTakeOver, since they read nothing else.
            if (NeoCompare.Compare(UserState, originalEntityAlarm.UserState))
                UserState = freshEntityAlarm.UserState;
            if (NeoCompare.Compare(Version, originalEntityAlarm.Version))
                Version = freshEntityAlarm.Version;
        }

        #endregion IDatastoreEntity Implementation

        #region datacontract variables

        /// <summary>
        /// The two display fields behind PrefixSymbol and IsSelectedAlarm have no DataMember
        /// attribute and are not touched by Refresh.
        /// </summary>
        private string _prefixSymbol;
        private bool _isSelectedAlarm;
        private DateTime? _ackDate;
        /// <summary>
        /// The initializer applies to instances created through a constructor, so Cookie starts as
        /// an empty string there, while every other string field starts as null.
        /// </summary>
        private string _cookie = string.Empty;
        [DataMember]
        public DateTime? AckDate { get { return _ackDate; } set { SetProperty(ref _ackDate, value, "AckDate"); } }
        private string _ackOperatorName;
        [DataMember]
        public string AckOperatorName { get { return _ackOperatorName; } set { SetProperty(ref _ackOperatorName, value, "AckOperatorName"); } }
        private int? _ackOperatorPK;
        [DataMember]
        public int? AckOperatorPK { get { return _ackOperatorPK; } set { SetProperty(ref _ackOperatorPK, value, "AckOperatorPK"); } }
        private string _ackSourceIP;
        [DataMember]
        public string AckSourceIP { get { return _ackSourceIP; } set { SetProperty(ref _ackSourceIP, value, "AckSourceIP"); } }
        /// <summary>
        /// ActivatedDate is not nullable, so ActivatedDateLocal always yields a value. ToLocalTime
        /// returns a Local-kind value unchanged and treats an Unspecified value as UTC.
        /// </summary>
        private DateTime _activatedDate;
        [DataMember]
        public DateTime ActivatedDate { get { return _activatedDate; } set { SetProperty(ref _activatedDate, value, "ActivatedDate"); } }
        private bool? _active;
        /// <summary>
        /// The setter is private, so code outside the class cannot set Active; here it changes only
        /// through Refresh or through a data contract serializer, which can use private setters.
        /// </summary>
        [DataMember]
        public bool? Active { get { return _active; } private set { SetProperty(ref _active, value, "Active"); } }
        private AlarmFlags _alarmFlags;
        [DataMember]
        public AlarmFlags AlarmFlags { get { return _alarmFlags; } set { SetProperty(ref _alarmFlags, value, "AlarmFlags"); } }
        private int _alarmQueue_fk;
        /// <summary>
        /// The getter passes the cached AlarmQueue reference to GetForeignKey along with the stored
        /// key, and the setter passes the same reference field by ref to SetForeignKey. The key and
        /// the cached reference are therefore handled as a pair, and only the int key is a
        /// DataMember.
        /// </summary>
        [DataMember]
        public int AlarmQueue_fk { get { return GetForeignKey(ref _alarmQueue_fk, _alarmQueueRef); } set { SetForeignKey(ref _alarmQueue_fk, value, ref _alarmQueueRef, "AlarmQueue_fk"); } }
        private int _alarmType_fk;
        [DataMember]
        public int AlarmType_fk { get { return GetForeignKey(ref _alarmType_fk, _alarmTypeRef); } set { SetForeignKey(ref _alarmType_fk, value, ref _alarmTypeRef, "AlarmType_fk"); } }
        private DateTime? _closeDate;
        [DataMember]
        public DateTime? CloseDate { get { return _closeDate; } set { SetProperty(ref _closeDate, value, "CloseDate"); } }
        private string _closeOperatorName;
        [DataMember]
        public string CloseOperatorName { get { return _closeOperatorName; } set { SetProperty(ref _closeOperatorName, value, "CloseOperatorName"); } }
        private int? _closeOperatorPK;
        [DataMember]
        public int? CloseOperatorPK { get { return _closeOperatorPK; } set { SetProperty(ref _closeOperatorPK, value, "CloseOperatorPK"); } }
        private string _closeSourceIP;
        [DataMember]
        public string CloseSourceIP { get { return _closeSourceIP; } set { SetProperty(ref _closeSourceIP, value, "CloseSourceIP"); } }
        [DataMember]
        public string Cookie { get { return _cookie; } set { SetProperty(ref _cookie, value, "Cookie"); } }
        private long _createVersion;
        [DataMember]
        public long CreateVersion { get { return _createVersion; } private set { SetProperty(ref _createVersion, value, "CreateVersion"); } }
        private DateTime? _deAckDate;
        [DataMember]
        public DateTime? DeAckDate { get { return _deAckDate; } set { SetProperty(ref _deAckDate, value, "DeAckDate"); } }
        private string _deAckOperatorName;
        [DataMember]
        public string DeAckOperatorName { get { return _deAckOperatorName; } set { SetProperty(ref _deAckOperatorName, value, "DeAckOperatorName"); } }
        private int? _deAckOperatorPK;
        [DataMember]
        public int? DeAckOperatorPK { get { return _deAckOperatorPK; } set { SetProperty(ref _deAckOperatorPK, value, "DeAckOperatorPK"); } }
        private string _deAckSourceIP;
        [DataMember]
        public string DeAckSourceIP { get { return _deAckSourceIP; } set { SetProperty(ref _deAckSourceIP, value, "DeAckSourceIP"); } }
        /// <summary>
        /// DeactivatedDateLocal compares this value with Tools.MinDateTime and returns null on a
        /// match, so that value marks an alarm not yet deactivated. Any other value is converted
        /// with ToLocalTime.
        /// </summary>
        private DateTime _deactivatedDate;
        [DataMember]
        public DateTime DeactivatedDate { get { return _deactivatedDate; } set { SetProperty(ref _deactivatedDate, value, "DeactivatedDate"); } }
        private string _eventText;
        [DataMember]
        public string EventText { get { return _eventText; } set { SetProperty(ref _eventText, value, "EventText"); } }
        private int _eventValue;
        [DataMember]
        public int EventValue { get { return _eventValue; } set { SetProperty(ref _eventValue, value, "EventValue"); } }
        private bool _isCommandInit;
        [DataMember]
        public bool IsCommandInit { get { return _isCommandInit; } set { SetProperty(ref _isCommandInit, value, "IsCommandInit"); } }
        private bool _isDeleted;
        /// <summary>
        /// The private setter keeps IsDeleted out of outside hands. Refresh still guards it with
        /// bAutoSyncOnly, so an auto-sync-only refresh never changes it.
        /// </summary>
        [DataMember]
        public bool IsDeleted { get { return _isDeleted; } private set { SetProperty(ref _isDeleted, value, "IsDeleted"); } }
        private DateTime _lastChanged;
        [DataMember]
        public DateTime LastChanged { get { return _lastChanged; } private set { SetProperty(ref _lastChanged, value, "LastChanged"); } }
        private int _pk;
        /// <summary>
        /// Pk is also exposed as EntityId through the override above, and the private setter limits
        /// changes to Refresh, EntityId and deserialization.
        /// </summary>
        [DataMember]
        public int Pk { get { return _pk; } private set { SetProperty(ref _pk, value, "Pk"); } }
        private int _priority;
        [DataMember]
        public int Priority { get { return _priority; } set { SetProperty(ref _priority, value, "Priority"); } }
        private DateTime _reactivatedDate;
        /// <summary>
        /// Unlike DeactivatedDate, this date is not nullable and has no local-time property or
        /// sentinel check; it is handed out exactly as stored.
        /// </summary>
        [DataMember]
        public DateTime ReactivatedDate { get { return _reactivatedDate; } set { SetProperty(ref _reactivatedDate, value, "ReactivatedDate"); } }
        private int _recycleCount;
        [DataMember]
        public int RecycleCount { get { return _recycleCount; } set { SetProperty(ref _recycleCount, value, "RecycleCount"); } }
        private DateTime? _resetDate;
        [DataMember]
        public DateTime? ResetDate { get { return _resetDate; } set { SetProperty(ref _resetDate, value, "ResetDate"); } }
        private string _resetOperatorName;
        [DataMember]
        public string ResetOperatorName { get { return _resetOperatorName; } set { SetProperty(ref _resetOperatorName, value, "ResetOperatorName"); } }
        private int? _resetOperatorPK;
        [DataMember]
        public int? ResetOperatorPK { get { return _resetOperatorPK; } set { SetProperty(ref _resetOperatorPK, value, "ResetOperatorPK"); } }
        private string _resetSourceIP;
        [DataMember]
        public string ResetSourceIP { get { return _resetSourceIP; } set { SetProperty(ref _resetSourceIP, value, "ResetSourceIP"); } }
        private DateTime _sourceDate;
        [DataMember]
        public DateTime SourceDate { get { return _sourceDate; } set { SetProperty(ref _sourceDate, value, "SourceDate"); } }
        private int? _sourceOperatorPK;
        [DataMember]
        public int? SourceOperatorPK { get { return _sourceOperatorPK; } set { SetProperty(ref _sourceOperatorPK, value, "SourceOperatorPK"); } }
        private string _sourcePersonName;
        [DataMember]
        public string SourcePersonName { get { return _sourcePersonName; } set { SetProperty(ref _sourcePersonName, value, "SourcePersonName"); } }
        private int? _sourceUserPK;
        [DataMember]
        public int? SourceUserPK { get { return _sourceUserPK; } set { SetProperty(ref _sourceUserPK, value, "SourceUserPK"); } }
        private DateTime? _takeOverDate;
        [DataMember]
        public DateTime? TakeOverDate { get { return _takeOverDate; } set { SetProperty(ref _takeOverDate, value, "TakeOverDate"); } }
        private string _takeOverOperatorName;
        [DataMember]
        public string TakeOverOperatorName { get { return _takeOverOperatorName; } set { SetProperty(ref _takeOverOperatorName, value, "TakeOverOperatorName"); } }
        private int? _takeOverOperatorPK;
        [DataMember]
        public int? TakeOverOperatorPK { get { return _takeOverOperatorPK; } set { SetProperty(ref _takeOverOperatorPK, value, "TakeOverOperatorPK"); } }
        private string _takeOverSourceIP;
        [DataMember]
        public string TakeOverSourceIP { get { return _takeOverSourceIP; } set { SetProperty(ref _takeOverSourceIP, value, "TakeOverSourceIP"); } }
        private int _term_fk;
        [DataMember]
        public int Term_fk { get { return GetForeignKey(ref _term_fk, _termRef); } set { SetForeignKey(ref _term_fk, value, ref _termRef, "Term_fk"); } }
        private bool _testMode;
        [DataMember]
        public bool TestMode { get { return _testMode; } set { SetProperty(ref _testMode, value, "TestMode"); } }
        private AlarmUserState _userState;
        /// <summary>
        /// UserState is the only input to the capability flags: New allows acknowledge, Resettable
        /// allows reset and de-acknowledge, Closable allows close, and Acknowledged allows
        /// de-acknowledge. CanTakeOver is true for every state except New and Closed. Since the
        /// setter is private, these flags change only when Refresh or deserialization assigns a new
        /// state.
        /// </summary>
        [DataMember]
        public AlarmUserState UserState { get { return _userState; } private set { SetProperty(ref _userState, value, "UserState"); } }
        private long _version;
        /// <summary>
        /// Version is refreshed unconditionally alongside UserState, so after any refresh it
        /// reflects the fresh copy whenever Compare lets the update through.
        /// </summary>
        [DataMember]
        public long Version { get { return _version; } private set { SetProperty(ref _version, value, "Version"); } }

        #endregion datacontract variables

        #region datacontract references

        /// <summary>
        /// The three reference properties have no DataMember attribute, so only their int keys
        /// travel in serialized data. Each getter hands the raw key field to GetReference together
        /// with the cached reference, and each setter hands both to SetReference.
        /// </summary>
        private AlarmQueue _alarmQueueRef;
        /// <summary>
        /// AlarmQueue and AlarmQueue_fk share _alarmQueue_fk and _alarmQueueRef, so a change made
        /// through either property passes both fields to the base helper.
        /// </summary>
        public AlarmQueue AlarmQueue { get { return GetReference(ref _alarmQueueRef, _alarmQueue_fk); } set { SetReference(ref _alarmQueueRef, value, ref _alarmQueue_fk, "AlarmQueue"); } }
        private AlarmType _alarmTypeRef;
        public AlarmType AlarmType { get { return GetReference(ref _alarmTypeRef, _alarmType_fk); } set { SetReference(ref _alarmTypeRef, value, ref _alarmType_fk, "AlarmType"); } }
        private Term _termRef;
        public Term Term { get { return GetReference(ref _termRef, _term_fk); } set { SetReference(ref _termRef, value, ref _term_fk, "Term"); } }

        #endregion datacontract references

        #region datacontract collections

        /// <summary>
        /// IgnoreDataMember keeps the child collections out of serialization. GetCollection selects
        /// AlarmAction rows through the Alarm_fk key selector given here, and
        /// GetExecutedAlarmActionsQuery builds its filter on top of this collection.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<AlarmAction> AlarmActions
        {
            get { return GetCollection<AlarmAction>(o => o.Alarm_fk); }
        }
        [IgnoreDataMember]
        public NeoEntityCollection<MethodCall> MethodCalls
        {
            // MethodCall rows are selected the same way, through their Alarm_fk key.
            get { return GetCollection<MethodCall>(o => o.Alarm_fk); }
        }

        #endregion datacontract collections

    }
}
