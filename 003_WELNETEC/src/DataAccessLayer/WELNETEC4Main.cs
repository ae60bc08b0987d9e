using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using NeoLinq;
using Solrovia.Unison.Common.DbHistory;
using WELNETEC.Support.DatabaseConnection;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// Context of the main database.
    /// </summary>
    public partial class WELNETEC4Main : NeoContext, IDbHistoryContext
    {
        internal WELNETEC4Main(IDataBackend backend)
            : base(backend)
        {
            AlarmTools = new AlarmTools(this);
            MethodCallTools = new MethodCallTools(this);
            SubscriberTools = new SubscriberTools(this);
        }

        /// <summary>
        /// Connection strings of the main and log databases, set once at start-up.
        /// </summary>
        public static IConnectionInfo ConnectionInfo { get; set; }

        public static WELNETEC4Main NewContext(string connectionString, string applicationName, bool isMaintenance, SqlCredential credential = null)
        {
            var builder = new SqlConnectionStringBuilder(connectionString);
            if (!string.IsNullOrEmpty(applicationName))
                builder.ApplicationName = applicationName;
            var context = new WELNETEC4Main(new WELNETEC4MainLinqBackend(builder.ConnectionString, Properties.Resources.WELNETEC4MainMapping, false, credential));
            context.MaintenanceMode = isMaintenance ? applicationName : null;
            context.ConnectionStringInfo = new ContextConnectionStringInfo(builder.ConnectionString, credential);
            return context;
        }

        /// <summary>
        /// An empty connection string takes the main database of ConnectionInfo.
        /// </summary>
        public static WELNETEC4Main NewMainContext(string connectionString, string applicationName, bool isMaintenance)
        {
            if (string.IsNullOrEmpty(connectionString))
                return NewMainContext(ConnectionInfo, applicationName, isMaintenance);
            return NewContext(connectionString, applicationName, isMaintenance);
        }

        public static WELNETEC4Main NewMainContext(IConnectionInfo connectionInfo, string applicationName, bool isMaintenance)
        {
            connectionInfo.EnsureValid();
            return NewContext(connectionInfo.MainConnectionString, applicationName, isMaintenance, connectionInfo.MainCredential);
        }

        /// <summary>
        /// An empty connection string takes the log database of ConnectionInfo.
        /// </summary>
        public static WELNETEC4Main NewLogContext(string connectionString, string applicationName, bool isMaintenance)
        {
            if (string.IsNullOrEmpty(connectionString))
                return NewLogContext(ConnectionInfo, applicationName, isMaintenance);
            return NewContext(connectionString, applicationName, isMaintenance);
        }

        public static WELNETEC4Main NewLogContext(IConnectionInfo connectionInfo, string applicationName, bool isMaintenance)
        {
            connectionInfo.EnsureValid();
            return NewContext(connectionInfo.LogConnectionString, applicationName, isMaintenance, connectionInfo.LogCredential);
        }

        public static WELNETEC4Main NewMainContext(ServerDatabaseConnectionInfo connectionInfo, string applicationName, bool isMaintenance)
        {
            return NewMainContext(new ServerDBConnectionInfo(connectionInfo), applicationName, isMaintenance);
        }

        public static WELNETEC4Main NewLogContext(ServerDatabaseConnectionInfo connectionInfo, string applicationName, bool isMaintenance)
        {
            return NewLogContext(new ServerDBConnectionInfo(connectionInfo), applicationName, isMaintenance);
        }

        public ContextConnectionStringInfo ConnectionStringInfo { get; private set; }

        /// <summary>
        /// A new context on the same database; the copy is read-only unless asked otherwise.
        /// </summary>
        public WELNETEC4Main Clone(bool readWrite, bool isMaintenance)
        {
            var clone = NewContext(ConnectionStringInfo.ConnectionString, null, isMaintenance, ConnectionStringInfo.Credential);
            clone.ReadOnly = !readWrite;
            clone.DebugLog = DebugLog;
            return clone;
        }

        public AlarmTools AlarmTools { get; }
        public MethodCallTools MethodCallTools { get; }
        public SubscriberTools SubscriberTools { get; }

        /// <summary>
        /// Set while the context runs in maintenance mode: the name of the application that holds it.
        /// </summary>
        public string MaintenanceMode { get; private set; }

        /// <summary>
        /// When set, the SQL sent is written to the debug output, tagged with this text.
        /// </summary>
        public string DebugLog
        {
            get { return _debugLog; }
            set
            {
                _debugLog = value;
                Backend.Log = string.IsNullOrEmpty(value) ? null : new SqlLogWriter(value);
            }
        }
        private string _debugLog;

        /// <summary>
        /// Writes each logged line to the trace output, tagged.
        /// </summary>
        private class SqlLogWriter : System.IO.StringWriter
        {
            private readonly string _tag;

            public SqlLogWriter(string tag)
            {
                _tag = tag;
            }

            public override void WriteLine(string value)
            {
                System.Diagnostics.Trace.WriteLine(_tag + ": " + GetStringBuilder() + value);
                GetStringBuilder().Clear();
            }
        }

        #region Connection

        public void TestConnection(bool checkDatabaseReady = true)
        {
            if (checkDatabaseReady)
                SpCheckDatabaseReady();
            else
                FnGetUtcNow();
        }

        public bool CanConnectToDB(bool checkDatabaseReady)
        {
            try
            {
                TestConnection(checkDatabaseReady);
                return true;
            }
            catch (Exception ex) when (ex is SqlException || ex is InvalidOperationException)
            {
                return false;
            }
        }

        #endregion

        #region Unhandled exceptions

        public event Action<Exception, string> OnUnhandledException;

        public void HandleUnhandledException(Exception ex, string source)
        {
            OnUnhandledException?.Invoke(ex, source);
        }

        #endregion

        #region Database history

        public event DbBatchHandler OnDbBatchEnd;
        public event DbNofifyHandler OnDbNotify;

        /// <summary>
        /// The subscriber whose history this context follows.
        /// </summary>
        public Subscriber MainSubscriber { get; private set; }
        public bool HistoryEnabled { get; private set; }

        /// <summary>
        /// True while the changes of a history batch are handed out.
        /// </summary>
        public bool IsInBatch { get; private set; }
        public long HistoryBatchStartVersion { get; private set; }

        private readonly HashSet<string> _tablesNeedingEntityUpdates = new HashSet<string>();

        public void EnableHistory(Subscriber mainSubscriber, bool enabled, SynchronizationContext synchronizationContext, bool readOnly)
        {
            MainSubscriber = mainSubscriber;
            HistoryEnabled = enabled;
            if (enabled)
                DbHistory.DbHistoryThread.AddContext(this, synchronizationContext);
            else
                DbHistory.DbHistoryThread.RemoveContext(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (HistoryEnabled)
                DbHistory.DbHistoryThread.RemoveContext(this);
            base.Dispose(disposing);
        }

        public void SetNeedsEntityUpdates(string tableName, bool needsUpdates)
        {
            if (needsUpdates)
                _tablesNeedingEntityUpdates.Add(tableName);
            else
                _tablesNeedingEntityUpdates.Remove(tableName);
        }

        public bool NeedEntityUpdates(string tableName)
        {
            return _tablesNeedingEntityUpdates.Contains(tableName);
        }

        /// <summary>
        /// Hands the changes between two safe versions to the tables and the batch listeners.
        /// </summary>
        public void ProcessHistoryBatch(long startVersion, long safeStopVersion, IEnumerable<string> changedTables, IReadOnlyDictionary<string, List<IDatastoreEntity>> changedEntities)
        {
            IsInBatch = true;
            HistoryBatchStartVersion = startVersion;
            try
            {
                var updates = new List<(IDatastore Table, List<IDatastoreEntity> Entities)>();
                foreach (string tableName in changedTables)
                {
                    if (!(GetHistoryTable(tableName) is IDatastore table))
                        continue;
                    changedEntities.TryGetValue(tableName, out var entities);
                    var changed = table.BeginUpdate(startVersion, safeStopVersion, (IReadOnlyCollection<IDatastoreEntity>)entities ?? new List<IDatastoreEntity>()).Cast<IDatastoreEntity>().ToList();
                    updates.Add((table, changed));
                }
                foreach (var update in updates)
                    update.Table.SendNotifyEvents(startVersion, safeStopVersion);
                foreach (string tableName in changedTables)
                    OnDbNotify?.Invoke(tableName, startVersion, safeStopVersion);
                foreach (var update in updates)
                    update.Table.SendEntityEvents(startVersion, safeStopVersion, update.Entities);
                foreach (var update in updates)
                    update.Table.EndUpdate(startVersion, safeStopVersion, update.Entities);
                OnDbBatchEnd?.Invoke(startVersion, safeStopVersion);
            }
            finally
            {
                IsInBatch = false;
            }
        }

        /// <summary>
        /// The version below which every change is committed, as the database reports it.
        /// </summary>
        public long GetSafeVersion()
        {
            return FnGetRowVersion();
        }

        public IEnumerable<string> GetChangedTables(long fromVersion, long toVersion)
        {
            return SpGetTableVersions(fromVersion).Where(t => t.TableVersion > fromVersion).Select(t => t.TableName).ToList();
        }

        public IEnumerable<IDatastoreEntity> GetChangedEntities(string tableName, long fromVersion, long toVersion)
        {
            if (!(GetHistoryTable(tableName) is IDatastore table))
                return Enumerable.Empty<IDatastoreEntity>();
            return table.GetChangedEntities(fromVersion).ToList().Where(e => e.Version <= toVersion);
        }

        /// <summary>
        /// Moves the lock of the main subscriber to the version its history was read up to.
        /// </summary>
        public void MoveSubscriber(long safeVersion)
        {
            if (MainSubscriber != null)
                SpSetSubscriberLock(MainSubscriber.Pk, safeVersion, false);
        }

        /// <summary>
        /// History names tables with or without their schema.
        /// </summary>
        private INeoTable GetHistoryTable(string tableName)
        {
            return TryGetTable(tableName, typeof(WELNETEC4Main).Assembly)
                ?? (tableName.Contains(".") ? null : TryGetTable("dbo." + tableName, typeof(WELNETEC4Main).Assembly));
        }

        #endregion

        #region Bulk inserts

        /// <summary>
        /// Tables holding staged bulk inserts, written on the next submit.
        /// </summary>
        private readonly HashSet<IInternalUnisonTable> _bulkInsertTables = new HashSet<IInternalUnisonTable>();

        internal void NotifyBulkInsert<T>() where T : class, IContextEntity
        {
            _bulkInsertTables.Add((IInternalUnisonTable)GetTable(typeof(T)));
        }

        public IEnumerable<RowMapping<T>> GetRowMappings<T>() where T : class, IContextEntity
        {
            return Backend.GetRowMappings<T>();
        }

        #endregion

        #region Property page data

        private readonly List<PPageData> _queuedPPageData = new List<PPageData>();

        public IEnumerable<PPageData> QueuedPPageData => _queuedPPageData;

        public void QueuePPageData(PPageData pPageData)
        {
            if (!_queuedPPageData.Contains(pPageData))
                _queuedPPageData.Add(pPageData);
        }

        protected override void OnSubmit()
        {
            foreach (var table in _bulkInsertTables)
            {
                var data = table.GetBulkInsertTable();
                if (data != null)
                {
                    using (var bulkCopy = new SqlBulkCopy(ConnectionStringInfo.ToConnectionString()) { DestinationTableName = table.FullTableName })
                    {
                        foreach (System.Data.DataColumn column in data.Columns)
                            bulkCopy.ColumnMappings.Add(column.ColumnName, column.ColumnName);
                        bulkCopy.WriteToServer(data);
                    }
                }
                table.ClearBulkInserts();
            }
            _bulkInsertTables.Clear();
            var queued = _queuedPPageData.ToList();
            _queuedPPageData.Clear();
            foreach (var pPageData in queued)
                pPageData.Save();
        }

        protected override void OnRejectChanges()
        {
            foreach (var table in _bulkInsertTables)
                table.ClearBulkInserts();
            _bulkInsertTables.Clear();
            _queuedPPageData.Clear();
        }

        #endregion

        #region Cached lookups

        public DeviceType GetReservedDeviceType()
        {
            return DeviceTypes.GetReservedDeviceType();
        }

        public Event GetCachedEvent(DeviceType deviceType, int eventID)
        {
            return GetCached(Events, e => e.DeviceType_fk == deviceType.Pk && e.EventID == eventID && !e.IsDeleted, deviceType.Pk, eventID);
        }

        public NodeType GetCachedNodeType(DeviceType deviceType, int nodeTypeID)
        {
            return GetCached(NodeTypes, n => n.DeviceType_fk == deviceType.Pk && n.NodeTypeID == nodeTypeID && !n.IsDeleted, deviceType.Pk, nodeTypeID);
        }

        public Method GetCachedMethod(DeviceType deviceType, int methodID)
        {
            return GetCached(Methods, m => m.DeviceType_fk == deviceType.Pk && m.MethodID == methodID && !m.IsDeleted, deviceType.Pk, methodID);
        }

        private readonly Dictionary<(Type, int, int), IContextEntity> _cachedLookups = new Dictionary<(Type, int, int), IContextEntity>();

        /// <summary>
        /// Found entities stay in the table's cache; a lookup whose entity left it, or was deleted,
        /// asks the database again.
        /// </summary>
        private T GetCached<T>(NeoTable<T> table, System.Linq.Expressions.Expression<Func<T, bool>> predicate, int deviceTypePk, int id) where T : class, IContextEntity, IDatastoreEntity
        {
            var key = (typeof(T), deviceTypePk, id);
            if (_cachedLookups.TryGetValue(key, out var cached) && table.FindEntityById(cached.EntityId, true) == cached && !((T)cached).IsDeleted)
                return (T)cached;
            T entity = table.Where(predicate).FirstOrDefault();
            if (entity != null)
                _cachedLookups[key] = entity;
            return entity;
        }

        /// <summary>
        /// The alarm's history: its detail log entries and the method calls logged for it, by date.
        /// The two logs are read here and merged in memory, so the query holds the finished list.
        /// </summary>
        public IQueryable<AlarmHistory> GetAlarmHistory(int alarmPk)
        {
            var details = AlarmDetailLogs.Where(d => d.AlarmPK == alarmPk).ToList()
                .Select(d => new AlarmHistory(true, MethodCallLogType.None, d.LogType, d.LogFlags, d.ActionName, d.PrevState, d.NewState, true)
                {
                    LogDate = d.LogDate,
                    OperatorPK = d.OperatorPK,
                    OperatorName = d.OperatorName,
                    LogType = GetAlarmHistoryType(d.LogType, d.LogFlags)
                });
            var calls = MethodCallLogs.Where(c => c.AlarmPK == alarmPk).ToList()
                .Select(c => new AlarmHistory(false, c.LogType, AlarmDetailLogType.None, AlarmDetailLogFlags.None, c.LogName, c.MethodName, c.NodeName,
                    c.ResponseStatus == MethodResponseStatus.Handled || c.ResponseStatus == MethodResponseStatus.HandledWithRecall)
                {
                    LogDate = c.LogDate,
                    OperatorPK = c.OperatorPK,
                    OperatorName = c.OperatorName,
                    LogType = GetAlarmHistoryType(c.LogType)
                });
            var history = details.Concat(calls).OrderBy(h => h.LogDate).ToList().AsQueryable();
            return new NeoQuery<AlarmHistory>(new LocalQueryProvider(this), Expression.Constant(history));
        }

        private static AlarmHistoryType GetAlarmHistoryType(AlarmDetailLogType detailType, AlarmDetailLogFlags detailFlags)
        {
            switch (detailType)
            {
                case AlarmDetailLogType.AlarmState:
                    return (detailFlags & AlarmDetailLogFlags.Active) != 0 ? AlarmHistoryType.AlarmActive : AlarmHistoryType.AlarmInactive;
                case AlarmDetailLogType.TakeOver: return AlarmHistoryType.AlarmTakenOver;
                case AlarmDetailLogType.Acknowledge: return AlarmHistoryType.AlarmAcknowledge;
                case AlarmDetailLogType.DeAcknowledge: return AlarmHistoryType.AlarmDeAcknowledge;
                case AlarmDetailLogType.Restore: return AlarmHistoryType.AlarmRestore;
                case AlarmDetailLogType.Close: return AlarmHistoryType.AlarmClose;
                case AlarmDetailLogType.ActionPlanStepState:
                case AlarmDetailLogType.ActionPlanStepComment: return AlarmHistoryType.ActionPlanStep;
                case AlarmDetailLogType.ActionPlanState:
                case AlarmDetailLogType.ActionPlanStarted:
                case AlarmDetailLogType.ActionPlanCancelled:
                case AlarmDetailLogType.ActionPlanExecuted: return AlarmHistoryType.ActionPlanState;
                default: return AlarmHistoryType.Other;
            }
        }

        private static AlarmHistoryType GetAlarmHistoryType(MethodCallLogType callType)
        {
            switch (callType)
            {
                case MethodCallLogType.Command: return AlarmHistoryType.Command;
                case MethodCallLogType.ManualAction: return AlarmHistoryType.ManualAction;
                case MethodCallLogType.QuickCommand: return AlarmHistoryType.QuickCommand;
                case MethodCallLogType.KeyShortcut: return AlarmHistoryType.KeyShortcut;
                case MethodCallLogType.AutoAction: return AlarmHistoryType.AutoAction;
                default: return AlarmHistoryType.Other;
            }
        }

        /// <summary>
        /// Runs queries over lists already in memory, so they can be handed out as NeoLinq queries.
        /// </summary>
        private class LocalQueryProvider : NeoQueryProvider
        {
            public LocalQueryProvider(NeoContext context)
                : base(context, QueryCacheMode.WithoutCache)
            {
            }

            protected override S Execute<S>(Expression expression) => Expression.Lambda<Func<S>>(expression).Compile()();

            public override object Execute(Expression expression, QueryCacheMode refresh) => Expression.Lambda(expression).Compile().DynamicInvoke();

            public override IEnumerable<T> ExecuteEnumerable<T>(Expression expression, QueryCacheMode refresh) => Expression.Lambda<Func<IEnumerable<T>>>(expression).Compile()();
        }

        #endregion

        /// <summary>
        /// Tables are created as the property type declares them, so the typed table classes get
        /// their own constructors.
        /// </summary>
        protected override INeoTable CreateTable(Type entityType)
        {
            PropertyInfo property = typeof(WELNETEC4Main).GetProperties().FirstOrDefault(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericArguments()[0] == entityType && typeof(INeoTable).IsAssignableFrom(p.PropertyType));
            if (property == null)
                return base.CreateTable(entityType);
            try
            {
                return (INeoTable)Activator.CreateInstance(property.PropertyType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { this }, null);
            }
            catch (TargetInvocationException tex)
            {
                throw tex.InnerException;
            }
        }
    }
}
