/*
 * Collects the highest known version of each table and forwards new versions to subscribers.
 * OnStart seeds the versions from the database and starts the subscription task manager.
 * UpdateDbVersion merges later version reports and wakes the task. DoWork takes every table above
 * the last checked version, raises that watermark and enqueues a filtered change set to each
 * subscription, each of which runs as its own task. A new subscriber is sent every version known
 * so far at once.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Common.Tasks;
using Solrovia.Unison.Common.Tasks.Legacy;
using Solrovia.Unison.Model.Interfaces;
using Solrovia.Unison.Model.TableTracker;
using Logger = Solrovia.Unison.Common.Logger.SupervisorLog;

namespace Solrovia.Unison.Driver.Core.TableTracker
{
    internal class TableChangeMonitor : ITableChangeMonitor, ITask
    {
        private readonly ConcurrentDictionary<string, long> _versionSet;
        private List<ChangeSubscription> _subscriptions;
        private LegacyTaskManager _subscriptionManager;
        private long _lastVersion;
        private readonly IUnisonDataContextFactory _dataContextFactory;
        private readonly TaskActivator _activator;
        
        /// <summary>
        /// Guards the last checked version, so readers on other threads see a consistent value.
        /// </summary>
        private object _padLock = new object();

        public TableChangeMonitor(IUnisonDataContextFactory dataContextFactory)
        {
            _subscriptions = new List<ChangeSubscription>();
            _subscriptionManager = new LegacyTaskManager(10, "SubscriptionManager");

            _dataContextFactory = dataContextFactory;
            _activator = new TaskActivator();
            _lastVersion = 0;
            _versionSet = new ConcurrentDictionary<string, long>();
        }

        public long CurrentDatabaseVersion
        {
            get { return GetCurrentDatabaseVersion(); }
        }

        public long LastCheckDatabaseVersion
        {
            get
            {
                lock (_padLock)
                    return _lastVersion;
            }
            private set
            {
                lock (_padLock)
                    _lastVersion = value;
            }
        }


        public ChangeSubscription Subscribe(ITableChangeSubscription subscription)
        {
            // Wraps the filter and callback; this wrapper is the object Unsubscribe must later
            // receive.
            var tableChangeSubscription = new TableChangeSubscription(
                subscription.Filter, subscription.TableVersionChanged);
            
            lock (_subscriptions)
                _subscriptions.Add(tableChangeSubscription);
            _subscriptionManager.RegisterTask(tableChangeSubscription);
            // Replays every known table version, so the new subscriber catches up with the others
            // instead of only seeing future changes.
            var changes = _versionSet.ToList().ConvertAll(x => new TableVersionInfo(x.Key, x.Value));
            EnqueVersionUpdates(tableChangeSubscription, changes);

            return tableChangeSubscription;
        }

        public ChangeSubscription Subscribe(IDatabaseChangeSubscription subscription)
        {
            var databaseChangeSubscription = new DatabaseChangeSubscription(subscription.Filter,
                subscription.DatabaseVersionChanged);

            lock (_subscriptions)
                _subscriptions.Add(databaseChangeSubscription);
            _subscriptionManager.RegisterTask(databaseChangeSubscription);
            var changes = _versionSet.ToList().ConvertAll(x => new TableVersionInfo
            (x.Key, x.Value));
            EnqueVersionUpdates(databaseChangeSubscription, changes);

            return databaseChangeSubscription;
        }

        public bool Unsubscribe(ChangeSubscription subscription)
        {
            try
            {
                lock (_subscriptions)
                if (_subscriptions.Contains(subscription))
                {
                    _subscriptions.Remove(subscription);
                }

                // Runs even when the subscription was not in the list; any exception, including
                // one from Dispose, becomes a false return.
                _subscriptionManager.RemoveTask(subscription);
                subscription?.Dispose();

                return true;
            }
            catch
            {
                return false;
            }
        }

        private long GetCurrentDatabaseVersion()
        {
            using (var context = _dataContextFactory.NewContext())
            {
                // Opens a new data context for every read of CurrentDatabaseVersion.
                return context.GetMinActiveRowVersion();
            }
        }

        public void UpdateDbVersion(TableVersionInfo[] changeSet)
        {
            foreach (TableVersionInfo tableVersionInfo in changeSet)
            {
                // Keeps the larger version per table, so an older report never lowers a stored
                // value.
                _versionSet.AddOrUpdate(tableVersionInfo.TableName, tableVersionInfo.Version,
                    (key, value) => Math.Max(tableVersionInfo.Version, _versionSet[key]));
            }

            _activator.Set();
        }

        public TaskActivator Activator
        {
            get { return _activator; }
        }

        public void OnStart()
        {
            Logger.Debug("Starting TableChangeMonitor...", nameof(OnStart));

            using (var dataContext = _dataContextFactory.NewContext())
            {
                // Seeds the table versions from the database before the subscription manager
                // starts.
                foreach (var info in dataContext.SpGetTableVersions(0).ToList())
                {
                    _versionSet.AddOrUpdate(info.TableName, info.Version, (key, value) => Math.Max(info.Version, _versionSet[key]));
                }
            }

            _subscriptionManager.Start();
        }

        public void DoWork()
        {
            // With A=30, B=45, C=10 and a watermark of 20, A and B are selected and the watermark
            // becomes 45; C is not sent again until its version passes the watermark.
            var changes = _versionSet.Where(i => i.Value > LastCheckDatabaseVersion)
                               .ToList()
                               .ConvertAll(x => new TableVersionInfo(x.Key, x.Value));

            if (changes.Count == 0)
            {
                return;
            }

            if (changes.Count != 0)
            {
                LastCheckDatabaseVersion = changes.Max(c => c.Version);
            }

            List<ChangeSubscription> subscriptions;
            // Copies the list under the lock, so enqueueing does not hold it while Subscribe or
            // Unsubscribe change the list.
            lock (_subscriptions)
                subscriptions = _subscriptions.ToList();

            foreach (ChangeSubscription subscription in subscriptions)
            {
                EnqueVersionUpdates(subscription, changes);
            }
        }

        private void EnqueVersionUpdates(ChangeSubscription subscriber, List<TableVersionInfo> versionInfos)
        {
            if (versionInfos.Count == 0)
            {
                return;
            }

            // The set's version is the highest in the batch even when the subscriber wants none of
            // those tables: with A=30, B=45 and interest only in A, it gets version 45 holding
            // A=30.
            var changeSet = new DatabaseVersionInfo(versionInfos.Count != 0 ? versionInfos.Max(v => v.Version) : LastCheckDatabaseVersion);

            foreach (TableVersionInfo change in versionInfos)
            {
                if (subscriber.InterestedIn(change))
                {
                    changeSet.Add(change);
                }
            }

            // Enqueued even when no change matched, so every subscriber learns the new overall
            // version.
            subscriber.Enqueue(changeSet);
        }

        public void OnStop()
        {
            _subscriptionManager.Stop();
        }
    }
}
