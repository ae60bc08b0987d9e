/*
 * Base for a subscription that tracks database table changes for one node and remembers how far it
 * has processed. The constructor registers its own table in a sorted filter, loads the starting
 * LastVersion from the node's stored data and starts a one-minute timer. Complete only stages the
 * version to save, and the timer writes it into the node's data. Derived classes can add more
 * tables by walking an expression tree through ProccessMethodCallExpression, which maps each
 * referenced property type to the name in its TableAttribute.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Solrovia.Unison.Driver.Core.Drivers;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;
using Solrovia.Unison.Model.TableTracker;
using Logger = Solrovia.Unison.Common.Logger.SupervisorLog;

namespace Solrovia.Unison.Driver.Core.TableTracker
{
    using System.Globalization;
    using System.Timers;

    /// <summary>
    /// Abstract class of entity change subscription.
    /// </summary>
    internal abstract class DbChangeSubscriptionBase : ITableChangeSubscription
    {
        private CustomTableChangeFilter _tableFilter;
        private bool _enablePauseTracking;
        /// <summary>
        /// Guards only the pause flags; the version fields use the static SyncLock.
        /// </summary>
        private readonly object _syncObj = new object();
        private Timer _timer;
        /// <summary>
        /// Version waiting for the next timer tick; it stays null until Complete or
        /// PersistLastVersion is first called.
        /// </summary>
        private long? _toPersistLastVeriosn = null;
        private readonly string _tableName;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="tableChangeMonitor">table change monitor</param>
        /// <param name="tableName">table name</param>
        /// <param name="repositoryFactory">repository factory</param>
        /// <param name="nodePk">node pk</param>
        protected DbChangeSubscriptionBase(ITableChangeMonitor tableChangeMonitor, string tableName, IRepositoryFactory repositoryFactory, int nodePk)
        {
            // RepositoryFactory, TableChangeMonitor and NodePk must be set before
            // InitialisedLastVersion, which reads all three.
            TableChangeMonitor = tableChangeMonitor;
            RepositoryFactory = repositoryFactory;
            _tableFilter = new CustomTableChangeFilter(tableName);
            _tableName = tableName;
            // A tick that arrives before the stored version is loaded does nothing, because no
            // version is pending yet.
            SetTimer();
            NodePk = nodePk;
            InitialisedLastVersion();
        }

        private void SetTimer()
        {
            // Fires every 60000 ms on a thread-pool thread, separately from the change callbacks.
            _timer = new Timer(60000);
            _timer.Elapsed += _timer_Elapsed;
            _timer.Start();
        }

        /// <summary>
        /// Stops and releases the timer, so nothing is written after an unsubscribe.
        /// </summary>
        protected void StopTimer()
        {
            _timer.Dispose();
        }

        private string TableLastVersion
        {
            get
            {
                // Node data key: the User table uses "LastVersion", while any other table gets a
                // prefix, so Site gives "Site:LastVersion".
                return _tableName == "User" ? "LastVersion" : _tableName + ":LastVersion";
            }
        }

        private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (!_toPersistLastVeriosn.HasValue)
            {
                return;
            }

            try
            {
                // Single throws when the node has no row, or several rows, with this key; the
                // exception is logged as a warning. The pending value is kept after a save, so
                // each tick writes it again until a newer one is staged.
                using (var nodeRepository = RepositoryFactory.GetNodeRepository(true))
                {
                    nodeRepository.GetByKey(NodePk).NodeDatas
                        .Single(nd => nd.Name == TableLastVersion).Value =
                        _toPersistLastVeriosn.Value.ToString(CultureInfo.InvariantCulture);
                    nodeRepository.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                Logger.Warning($"Error when executing {nameof(_timer_Elapsed)}, Exception message: {ex.Message} ", nameof(_timer_Elapsed));
            }
        }

        /// <inheritdoc />
        public ITableChangeFilter Filter
        {
            get { return _tableFilter; }
        }

        /// <inheritdoc />
        public int NodePk { get; private set; }

        /// <summary>
        /// Table change monitor.
        /// </summary>
        protected ITableChangeMonitor TableChangeMonitor { get; private set; }

        /// <summary>
        /// Repository factory.
        /// </summary>
        protected IRepositoryFactory RepositoryFactory { get; private set; }

        /// <inheritdoc />
        public long LastVersion { get; protected set; }

        /// <inheritdoc />
        public bool IsPaused { get; protected set; }

        /// <summary>
        /// True only after PauseWithTracking; Pause alone leaves tracking off.
        /// </summary>
        public bool IsPausedWithTrackingEnabled => IsPaused && _enablePauseTracking;

        /// <inheritdoc />
        public void Pause()
        {
            lock (_syncObj)
            {
                IsPaused = true;
            }
        }

        /// <inheritdoc />
        public void PauseWithTracking()
        {
            lock (_syncObj)
            {
                IsPaused = true;
                _enablePauseTracking = true;
            }
        }

        /// <inheritdoc />
        public abstract void Resume();

        /// <summary>
        /// Table, database or corresponding versions updated event handler.
        /// </summary>
        /// <param name="tableVersionInfo">table version info</param>
        public abstract void TableVersionChanged(TableVersionInfo tableVersionInfo);

        /// <inheritdoc />
        public void Complete(TableVersionInfo tableVersionInfo)
        {
            // Only stages the version; it is written on the next timer tick, up to a minute later.
            PersistLastVersion(tableVersionInfo.Version);
        }

        /// <summary>
        /// Static, so every subscription instance shares one lock for staging and loading versions.
        /// </summary>
        private static readonly object SyncLock = new object();
        /// <summary>
        /// Process method call
        /// </summary>
        /// <param name="methodCallExpression">method call expression</param>
        protected void ProccessMethodCallExpression(MethodCallExpression methodCallExpression)
        {
            // Walks the arguments recursively. Nested calls are descended. A lambda with a member
            // body registers that member's table, and a lambda with a call body is descended. A
            // bare member access registers its table directly. Constants and other expression
            // kinds are ignored.
            foreach (var argument in methodCallExpression.Arguments)
            {
                if (argument is MethodCallExpression)
                {
                    ProccessMethodCallExpression(argument as MethodCallExpression);
                }
                else if (argument is LambdaExpression)
                {
                    if ((argument as LambdaExpression).Body is MemberExpression)
                        GetMemberExpressionType((argument as LambdaExpression).Body as MemberExpression);
                    else if ((argument as LambdaExpression).Body is MethodCallExpression)
                        ProccessMethodCallExpression((argument as LambdaExpression).Body as MethodCallExpression);
                }
                else if (argument is MemberExpression)
                {
                    GetMemberExpressionType(argument as MemberExpression);
                }
            }
        }

        /// <summary>
        /// Get memeber expression type.
        /// </summary>
        /// <param name="memberExpression">memeber expression</param>
        protected void GetMemberExpressionType(MemberExpression memberExpression)
        {
            // The cast throws InvalidCastException when the member is a field. For a collection
            // property such as ICollection<Site>, the table comes from the first type argument,
            // Site; otherwise it comes from the property type itself.
            var propertyInfo = (PropertyInfo)memberExpression.Member;
            _tableFilter.AddTable(propertyInfo.PropertyType.GenericTypeArguments.Any()
                ? GetTableNameFromType(propertyInfo.PropertyType.GenericTypeArguments[0])
                : GetTableNameFromType(propertyInfo.PropertyType));
        }

        /// <summary>
        /// Get table name from type.
        /// </summary>
        /// <param name="type">type</param>
        /// <returns>table name</returns>
        protected static string GetTableNameFromType(Type type)
        {
            // For a type without TableAttribute the cast gives null, and the Name access throws
            // NullReferenceException.
            return ((TableAttribute)Attribute.GetCustomAttribute(type, typeof(TableAttribute))).Name;
        }

        /// <summary>
        /// Persist last version.
        /// </summary>
        /// <param name="lastVersion">last version</param>
        protected void PersistLastVersion(long lastVersion)
        {
            lock (SyncLock)
            {
                _toPersistLastVeriosn = lastVersion;
            }
        }

        /// <summary>
        /// Initialised last version.
        /// </summary>
        private void InitialisedLastVersion()
        {
            using (var nodeRepository = RepositoryFactory.GetNodeRepository(true))
            {
                lock (SyncLock)
                {
                    var node = nodeRepository.GetByKey(NodePk);

                    if (node.NodeDatas.Any(nd => nd.Name == TableLastVersion))
                    {
                        // Never starts past the monitor's last checked version: stored 500 with
                        // the monitor at 420 gives 420, while stored 300 gives 300. long.Parse
                        // throws if the stored text is not a number.
                        LastVersion = Math.Min(long.Parse(node.NodeDatas.Single(nd => nd.Name == TableLastVersion).Value),
                            TableChangeMonitor.LastCheckDatabaseVersion);
                        return;
                    }

                    // First run for this table: start at the monitor's version and create the key,
                    // so later timer saves find exactly one row.
                    LastVersion =  TableChangeMonitor.LastCheckDatabaseVersion;

                    var nodeData = new NodeData
                    {
                        Name = TableLastVersion,
                        Value = LastVersion.ToString(CultureInfo.InvariantCulture)
                    };
                    node.NodeDatas.Add(nodeData);
                    nodeRepository.SaveChanges();
                }
            }
        }
    }
}
