/*
 * Defines the data-access surface of the Unison model. It offers Entity Framework 6 style change
 * tracking (Set, Entry, SaveChanges, GetEntityState), one DbSet per mapped table, raw SQL
 * execution, and named operations on nodes, alarms, logs, subscribers and device resources. Most
 * of those operations take plain keys and values instead of entity graphs. Callers get an instance
 * from IUnisonDataContextFactory, work through the DbSets or the named operations, call
 * SaveChanges for tracked changes and dispose the context when done. BeginTransaction returns an
 * ITransactionContext so several calls can share one transaction. SpGetTableVersions and
 * GetMinActiveRowVersion supply the long versions and TableVersionInfo records that the
 * TableTracker change subscriptions work with.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Model.TableTracker;

namespace Solrovia.Unison.Model.Interfaces
{
    /// <summary>
    /// Extends IDisposable, so whoever creates a context must dispose it; IsDisposed lets a holder
    /// check before using an instance it did not create.
    /// </summary>
    public interface IUnisonDataContext : IDisposable
    {
        bool IsDisposed { get; }

        /// <summary>
        /// Same shape as DbContext.SaveChanges; the overload below adds a flag that chooses whether
        /// exceptions raised while saving are logged.
        /// </summary>
        int SaveChanges();

        /// <summary>
        /// The flag only selects logging; this signature does not say whether the exception is
        /// rethrown afterwards.
        /// </summary>
        int SaveChanges(bool logExceptions);

        /// <summary>
        /// Generic access to any mapped entity set, for code that works on a type parameter instead
        /// of one of the named DbSet properties below.
        /// </summary>
        DbSet<TEntity> Set<TEntity>() where TEntity : class;

        /// <summary>
        /// Returns the EF change-tracking entry for an entity, through which its state and original
        /// or current property values can be read or changed before SaveChanges.
        /// </summary>
        DbEntityEntry<TEntity> Entry<TEntity>(TEntity entity) where TEntity : class;

        /// <summary>
        /// Runs SQL outside the DbSet API; parameter values are passed separately from the SQL text
        /// instead of being concatenated into it.
        /// </summary>
        int ExecuteSqlCommand(string sql, params object[] parameters);

        /// <summary>
        /// T has no class constraint here, unlike Set and Entry, so results can be read into scalar
        /// element types as well as classes.
        /// </summary>
        IEnumerable<T> ExecuteSqlQuery<T>(string sql, params object[] parameters);

        /// <summary>
        /// Nullable command timeout in the form of Entity Framework's Database.CommandTimeout,
        /// where null leaves the provider default in place.
        /// </summary>
        int? CommandTimeout { get; set; }

        /// <summary>
        /// Reads the EntityState (Added, Modified, Deleted, Unchanged or Detached) that this
        /// context records for the given entity.
        /// </summary>
        EntityState GetEntityState<TEntity>(TEntity entity) where TEntity : class;

        /// <summary>
        /// One DbSet per table follows; each is a queryable, change-tracked set, and Add or Remove
        /// through it reaches the database only when SaveChanges runs.
        /// </summary>
        DbSet<Entities.AccessGroup> AccessGroups { get; set; }

        DbSet<Entities.AccessGroupMember> AccessGroupMembers { get; set; }

        DbSet<Entities.AccessGroupUser> AccessGroupUsers { get; set; }

        DbSet<Entities.AccessGroupUserDate> AccessGroupUserDates { get; set; }

        DbSet<Entities.AccessLog> AccessLogs { get; set; }

        DbSet<Entities.Alarm> Alarms { get; set; }

        DbSet<Entities.AlarmAction> AlarmActions { get; set; }

        DbSet<Entities.AlarmActionLog> AlarmActionLogs { get; set; }

        DbSet<Entities.AlarmActionParam> AlarmActionParams { get; set; }

        DbSet<Entities.AlarmActionParamLog> AlarmActionParamLogs { get; set; }

        DbSet<Entities.AlarmLog> AlarmLogs { get; set; }

        DbSet<Entities.AlarmQueue> AlarmQueues { get; set; }

        DbSet<Entities.AlarmType> AlarmTypes { get; set; }

        DbSet<Entities.AlarmTypeLimit> AlarmTypeLimits { get; set; }

        DbSet<Entities.AutoAction> AutoActions { get; set; }

        DbSet<Entities.AutoActionParam> AutoActionParams { get; set; }

        DbSet<Entities.Calendar> Calendars { get; set; }

        DbSet<Entities.Card> Cards { get; set; }

        DbSet<Entities.CardLayout> CardLayouts { get; set; }

        DbSet<Entities.CardProfile> CardProfiles { get; set; }

        DbSet<Entities.CardProfileField> CardProfileFields { get; set; }

        DbSet<Entities.Cause> Causes { get; set; }

        DbSet<Entities.ClientConfig> ClientConfigs { get; set; }

        DbSet<Entities.ClientRole> ClientRoles { get; set; }

        DbSet<Entities.DatabaseServer> DatabaseServers { get; set; }

        DbSet<Entities.DayType> DayTypes { get; set; }

        DbSet<Entities.DbVersion> DbVersions { get; set; }

        DbSet<Entities.Device> Devices { get; set; }

        DbSet<Entities.DeviceFailover> DeviceFailovers { get; set; }

        DbSet<Entities.DeviceFailover_Ping> DeviceFailover_Ping { get; set; }

        DbSet<Entities.DeviceServer> DeviceServers { get; set; }

        DbSet<Entities.DeviceType> DeviceTypes { get; set; }

        DbSet<Entities.DeviceTypeResource> DeviceTypeResources { get; set; }

        DbSet<Entities.Event> Events { get; set; }

        DbSet<Entities.EventValueDesc> EventValueDescs { get; set; }

        DbSet<Entities.Folder> Folders { get; set; }

        DbSet<Entities.GlobalSetting> GlobalSettings { get; set; }

        DbSet<Entities.GraphicLayerType> GraphicLayerTypes { get; set; }

        DbSet<Entities.GraphicObject> GraphicObjects { get; set; }

        DbSet<Entities.GraphicObjectAction> GraphicObjectActions { get; set; }

        DbSet<Entities.GraphicObjectActionParam> GraphicObjectActionParams { get; set; }

        DbSet<Entities.GraphicView> GraphicViews { get; set; }

        DbSet<Entities.GraphicViewPropertyData> GraphicViewPropertyDatas { get; set; }

        DbSet<Entities.Icon> Icons { get; set; }

        DbSet<Entities.LogQuery> LogQueries { get; set; }

        DbSet<Entities.ManualNodeType> ManualNodeTypes { get; set; }

        DbSet<Entities.Method> Methods { get; set; }

        DbSet<Entities.MethodCall> MethodCalls { get; set; }

        DbSet<Entities.MethodCallLog> MethodCallLogs { get; set; }

        DbSet<Entities.MethodCallParam> MethodCallParams { get; set; }

        DbSet<Entities.MethodParamDesc> MethodParamDescs { get; set; }

        DbSet<Entities.Node> Nodes { get; set; }

        DbSet<Entities.NodeData> NodeDatas { get; set; }

        DbSet<Entities.NodeParam> NodeParams { get; set; }

        DbSet<Entities.NodeReference> NodeReferences { get; set; }

        DbSet<Entities.NodeRelation> NodeRelations { get; set; }

        DbSet<Entities.NodeTag> NodeTags { get; set; }

        DbSet<Entities.NodeType> NodeTypes { get; set; }

        DbSet<Entities.NodeTypeEvent> NodeTypeEvents { get; set; }

        DbSet<Entities.NodeTypeMethod> NodeTypeMethods { get; set; }

        DbSet<Entities.NodeTypeParamDesc> NodeTypeParamDescs { get; set; }

        DbSet<Entities.NodePropertyDefinition> NodePropertyDefinitions { get; set; }

        DbSet<Entities.NodePropertyData> NodePropertyDatas { get; set; }

        DbSet<Entities.Note> Notes { get; set; }

        DbSet<Entities.NoteSubject> NoteSubjects { get; set; }

        DbSet<Entities.Operator> Operators { get; set; }

        DbSet<Entities.OperatorGroup> OperatorGroups { get; set; }

        DbSet<Entities.OperatorGroupMember> OperatorGroupMembers { get; set; }

        DbSet<Entities.OperatorGroupSegmentationProfile> OperatorGroupSegmentationProfiles { get; set; }

        DbSet<Entities.OperatorLog> OperatorLogs { get; set; }

        DbSet<Entities.OperatorNote> OperatorNotes { get; set; }

        DbSet<Entities.PresenceZone> PresenceZones { get; set; }

        DbSet<Entities.PresenceZoneLog> PresenceZoneLogs { get; set; }

        DbSet<Entities.PresenceZoneMember> PresenceZoneMembers { get; set; }

        DbSet<Entities.PresenceZoneUser> PresenceZoneUsers { get; set; }

        DbSet<Entities.ProfileAccess> ProfileAccesses { get; set; }

        DbSet<Entities.TransmissionLog> TransmissionLogs { get; set; }

        DbSet<Entities.Replication_State> Replication_State { get; set; }

        DbSet<Entities.Report> Reports { get; set; }

        DbSet<Entities.SearchQuery> SearchQueries { get; set; }

        DbSet<Entities.SegmentationProfile> SegmentationProfiles { get; set; }

        DbSet<Entities.SelectedSegmentationProfile> SelectedSegmentationProfiles { get; set; }

        DbSet<Entities.SpecialDay> SpecialDays { get; set; }

        DbSet<Entities.Subscriber> Subscribers { get; set; }

        DbSet<Entities.Subscriber_DbSnapshot> Subscriber_DbSnapshot { get; set; }

        DbSet<Entities.Subscriber_DbState> Subscriber_DbState { get; set; }

        DbSet<Entities.Subscriber_State> Subscriber_State { get; set; }

        DbSet<Entities.Symbol> Symbols { get; set; }

        DbSet<Entities.TableSeed> TableSeeds { get; set; }

        DbSet<Entities.Tag> Tags { get; set; }

        DbSet<Entities.Term> Terms { get; set; }

        DbSet<Entities.Term_State> Term_State { get; set; }

        DbSet<Entities.TermExpression> TermExpressions { get; set; }

        DbSet<Entities.TermLock> TermLocks { get; set; }

        DbSet<Entities.TermLog> TermLogs { get; set; }

        DbSet<Entities.TermTemplate> TermTemplates { get; set; }

        DbSet<Entities.TermTemplateConfig> TermTemplateConfigs { get; set; }

        DbSet<Entities.TimeTableSegment> TimeTableSegments { get; set; }

        DbSet<Entities.User> Users { get; set; }

        DbSet<Entities.UserBitmap> UserBitmaps { get; set; }

        DbSet<Entities.UserData> UserDatas { get; set; }

        DbSet<Entities.UserDataField> UserDataFields { get; set; }

        DbSet<Entities.AlarmDetailLog> AlarmDetailLogs { get; set; }

        string GetDatabaseMachineName();

        bool SetSubscriberLock(int subscriberPk, long version);

        /// <summary>
        /// Needs only the key, a status code and a message, so the caller does not have to load a
        /// MethodCall entity first.
        /// </summary>
        void RespondToMethodCall(int methodKey, int status, string message);

		/// <summary>
		/// Writes a log record from denormalised values: each referenced item is passed as both a
		/// key and a name, so the record can be built without loading those entities. The last
		/// three parameters are optional. logType is nullable but defaults to 0, so leaving it out
		/// and passing null are different calls.
		/// </summary>
		void LogMethodCall(
			int methodKey,
			int status,
			string message,
		    int methodDefKey,
			string methodDefName,
			int nodeKey,
			string nodeName,
			string sourceIp,
			DateTime activationTime,
			int alarmKey,
			int alarmTypeKey, 
			string alarmTypeName, 
			int operatorKey, 
			string operatorName, 
			int causeKey, 
			string causeName,
			string causeText,
			string nodeLabel = "",
			int? logType = 0,
            string logName = "");

        /// <summary>
        /// Follows the same key-plus-name pattern for node, card, user and event, with the access
        /// time supplied by the caller; nodeLabel is the only optional argument.
        /// </summary>
        void LogAccess(
           int nodePk,
           string nodeName,
           int cardPk,
           string cardName,
           int userPk,
           string userName,
           int eventPk,
           string eventName,
           string message,
           DateTime accessDateTime,
           string nodeLabel = "");

        /// <summary>
        /// Direction and message type are enums from the Abstractions assembly; the timestamp is a
        /// required argument, so the caller decides which time is recorded.
        /// </summary>
        void LogCommunication(
            int nodePk,
            string nodeName, 
            CommunicationMsgDirectionEnum direction,
            CommunicationMsgTypeEnum msgType,
            string msg,
            DateTime communicationDateTime);

        /// <summary>
        /// modePriority is nullable here, while UndefineNodes requires it; the event time, cookie
        /// and masked flag all come from the caller.
        /// </summary>
        void SetNodeStatusValue(
            int nodePk,
            int statusPk,
            int statusValue,
            string message,
            string cookie,
            DateTime eventTime,
            int? modePriority,
			bool masked);

        /// <summary>
        /// This call and the next three address nodes by a path string instead of a key;
        /// DefineNodes, InitNodes and UnmaskNodes take a recursive flag, and UndefineNodes does
        /// not.
        /// </summary>
        void UndefineNodes(
            string nodePath,
            int undefineStatusPk,
            int modePriority);

        void DefineNodes(
            string nodePath,
            int undefineStatusPk,
            bool recursive,
            bool setDefault);

        void InitNodes(
            string nodePath,
            bool recursive);

        void UnmaskNodes(
            string nodePath,
            bool recursive);

		/// <summary>
		/// Unlike the path-based calls above, targets a single node by key together with one state
		/// key.
		/// </summary>
		void MaskNodeState(
			int nodePk,
			int statePk);

        void ClearLegacyRelations(
			int deviceTypePk);

        /// <summary>
        /// Returns untyped integer triples; what each Tuple item means is fixed by the
        /// implementation, so callers must match it item by item.
        /// </summary>
        IList<Tuple<int, int, int>> GetActiveDevices(
			int serverPk,
			int deviceTypePk);

        void MarkAsDirty(
			int nodePk);

        void PingDriver(
            int serverPk,
            int driverPk);

        /// <summary>
        /// The alarm lifecycle calls take loaded Alarm and Operator entities instead of keys and
        /// return a bool outcome; the autoReset, autoClose and overrideAlarmActions switches are
        /// chosen per call.
        /// </summary>
        bool AcknowledgeAlarm(
            Entities.Alarm alarm,
            Entities.Operator userOperator,
            bool autoReset,
            bool autoClose,
            bool overrideAlarmActions);

        bool RestoreAlarm(
            Entities.Alarm alarm,
            Entities.Operator userOperator,
            bool autoClose,
            bool overrideAlarmActions);

        bool CloseAlarm(
            Entities.Alarm alarm,
            Entities.Operator userOperator);

        /// <summary>
        /// Returns a long row version, the same type as IVersionable.Version and
        /// IChangeSubscriptionBase.LastVersion, so it can be compared with both directly.
        /// </summary>
        long GetMinActiveRowVersion();

        /// <summary>
        /// Takes a starting version and yields TableVersionInfo records, the type that
        /// change-subscription callbacks receive and IChangeSubscriptionBase.Complete accepts.
        /// </summary>
        IEnumerable<TableVersionInfo> SpGetTableVersions(long fromVersion);

        /// <summary>
        /// Reports connectivity as a bool; the Try prefix follows the .NET convention of signalling
        /// failure through the result instead of by throwing.
        /// </summary>
        bool TryTestConnection();

        /// <summary>
        /// The checksum is computed by the caller and passed as a string alongside the raw bytes;
        /// version is nullable, so it may be left unset.
        /// </summary>
        void SetDeviceTypeResource(
            int deviceTypePk,
            string strResourceName,
            byte[] arFileData,
            string strChecksum,
            long? version);

        DateTime FnGetUtcNow();

        IList<IResultFailoverPings> GetFailoverPings(
            int deivcePk);

        /// <summary>
        /// Starts a transaction and hands back an ITransactionContext owned by the caller; the
        /// overload below takes an explicit System.Data isolation level.
        /// </summary>
        ITransactionContext BeginTransaction();

        ITransactionContext BeginTransaction(
            IsolationLevel isolationLevel);
    }
}
