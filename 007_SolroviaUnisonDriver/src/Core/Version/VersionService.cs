/*
 * Keeps an in-memory cache of IVersion objects keyed by node key and name, and reads and writes
 * subscriber progress rows in the database. It runs as a timer task registered with the manager
 * task runner: on start it resolves the database server that owns this device server, and on each
 * tick it asks every cached version to CheckPing and drops those that return false. A
 * reader-writer lock guards the cache, while each database method opens its own data context.
 * Subscriber rows are created on demand for a node key and owner name unless the node is marked
 * deleted.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Tasks;
using Solrovia.Unison.Driver.Core.TaskManager;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.Core.Version
{
  using Node = Solrovia.Unison.Model.Entities.Node;
  internal class VersionService: TimerTask, IVersionProviderService, IVersionProvider
  {
    private readonly IUnisonDataContextFactory _contextFactory;
    private readonly IDriverLogger _logService;
    private readonly int _deviceKey;
    private readonly int _deviceNodeKey;
    private readonly string _processName;
    private readonly string _machineName;
    private readonly int _deviceServerPk;
    /// <summary>
    /// Pk of the database server whose node is the parent of this device server's node; it stays 0
    /// when either lookup fails, and it selects which Subscriber_DbState rows apply.
    /// </summary>
    private int _databaseServer;
    private readonly ReaderWriterLockSlim _versionsLock = new ReaderWriterLockSlim();
    private readonly List<IVersion> _versions = new List<IVersion>();

    public VersionService(IDriverLogger logService, IUnisonDataContextFactory contextFactory, IDriverContextInfo info, IManagerTaskRunner taskRunner)
    {
      _logService = logService;
      _deviceServerPk = info.ServerPk;
      _deviceKey = info.DriverPk;
      _deviceNodeKey = info.RootNodePk;
      _contextFactory = contextFactory;
      _processName = Process.GetCurrentProcess().ProcessName;
      _machineName = Environment.MachineName;
      
      // once every minute should be enough.
      // 60000 = 1 min
      Interval = 60000;

      // Initialize runs as the start action and PingVersions as the repeated work.
      OnStartAction = Initialize;
      OnWorkAction = PingVersions;

      // The task is handed to the runner only after Interval and both actions are assigned.
      taskRunner.RegisterTask(this);
    }

    private void Initialize()
    {
      // Get this device server from the database
      using (var ctx = _contextFactory.NewContext())
      {
        // No device server row leaves _databaseServer at its default of 0.
        var ds = ctx.DeviceServers.FirstOrDefault(d => d.Pk == _deviceServerPk);
        if (ds != null)
          _databaseServer = ctx.DatabaseServers.FirstOrDefault(s => s.Node_fk == ds.Node.ParentFk)?.Pk ?? 0;
      }
    }

    public IVersion Get(int nodeKey, string name)
    {
      _versionsLock.EnterReadLock();
      try
      {
        // Shared read lock, so many lookups can run at once; returns null when no cached version
        // matches both node key and name.
        return _versions.FirstOrDefault(v => v.Node.Pk == nodeKey && v.Name == name);
      }
      finally
      {
        _versionsLock.ExitReadLock();
      }
    }

    public IVersion GetOrCreate(int nodeKey, string name)
    {
      // The miss-then-create is not atomic, but CreateVersion rechecks under the write lock, so
      // two racing callers end up with the same instance. The result is null when the node is not
      // under this device's tree.
      return Get(nodeKey, name) ?? CreateVersion(nodeKey, name);
    }

    public void Drop(IVersion version)
    {
      _versionsLock.EnterWriteLock();
      try
      {
        // Matches on node key and name rather than reference, so a different instance with the
        // same key still removes the cached entry; unknown versions are ignored.
        var existingVersion = _versions.FirstOrDefault(v => v.Node.Pk == version.Node.Pk && v.Name == version.Name);
        if (existingVersion != null)
          _versions.Remove(existingVersion);
      }
      finally
      {
        _versionsLock.ExitWriteLock();
      }
    }

    public void Unsynchronize(int nodeKey, string name)
    {
      // This can add a cache entry as a side effect; nothing happens when the node cannot be
      // located.
      var version = GetOrCreate(nodeKey, name);
      version?.SetUnsynchronized();
    }

    public long CurrentSubscriptionVersion(string name, int nodeKey)
    {
      using (var ctx = _contextFactory.NewContext())
      {
        _logService.GetChannel("Version Info Service")
          .Debug(string.Format("Getting current version for {0} nodePk={1} serverPk={2}", name, nodeKey, _databaseServer));

        // Yields 0 when no state exists and none could be seeded from a database-server state.
        return GetOrCreateInitialSubscriberState(name, nodeKey, ctx)?.LastVersion ?? 0;
      }
    }

    /// <summary>
    /// Returns SubscriberState for the <code>name</code> owner and <code>nodeKey</code>. 
    /// If SubscriberState is new (for the first time), it checks if it has DbSubscriberState (if driver has worked at least once). If yes, creates SubscriberState for that driver.
    /// It checks a state value agains name and node pk.
    /// </summary>
    /// <param name="name">this is a owner of the state</param>
    /// <param name="nodeKey"></param>
    /// <param name="ctx">current database context</param>
    /// <returns>SubscriberState</returns>
    private Subscriber_State GetOrCreateInitialSubscriberState(string name, int nodeKey, IUnisonDataContext ctx)
    {
      var subscriberState = GetSubscriberState(name, nodeKey, ctx);
      if (subscriberState == null)
      {
        _logService.GetChannel("Version Info Service")
          .Debug(string.Format("No Subscriber_State found for {0} nodePk={1} serverPk={2}. Checking Subscriber_DbState...", name, nodeKey, _databaseServer));

        var dbState = GetSubscriberDbState(name, nodeKey, ctx);
        // A subscriber and state are created here only when a matching Subscriber_DbState exists,
        // so a first-time owner with no database-server state gets null and nothing is written.
        if (dbState != null && GetOrCreateSubscriberState(name, nodeKey, ctx, out subscriberState))
        {
          _logService.GetChannel("Version Info Service").Debug(string.Format("Subscriber_DbState found for {0} nodePk={1} serverPk={2}. Saving LastVersion={3} in Subscriber_State", name, nodeKey, _databaseServer, dbState.LastVersion));

          subscriberState.AppName = _processName;
          subscriberState.HostName = _machineName;
          subscriberState.LastPing = DateTime.UtcNow;
          subscriberState.LastVersion = dbState.LastVersion;
          // Commits the Subscriber_State that GetOrCreateSubscriberState added but did not save.
          ctx.SaveChanges();
        }
      }

      return subscriberState;
    }

    private Subscriber_DbState GetSubscriberDbState(string name, int nodeKey, IUnisonDataContext ctx)
    {
      // Matches owner, node and this service's database server, and skips deleted state and
      // subscriber rows.
      return ctx.Subscriber_DbState
        .FirstOrDefault(ss => ss.Subscriber.NodeFk == nodeKey && ss.Subscriber.OwnerId == name && ss.DatabaseServer_fk == _databaseServer && !ss.IsDeleted && !ss.Subscriber.IsDeleted);
    }

    private static Subscriber_State GetSubscriberState(string name, int nodeKey, IUnisonDataContext ctx)
    {
      // No database server filter applies to this lookup.
      return ctx.Subscriber_State.FirstOrDefault(ss => ss.Subscriber.NodeFk == nodeKey && ss.Subscriber.OwnerId == name && !ss.Subscriber.IsDeleted);
    }

    /// <summary>
    /// Overwrites LastVersion unconditionally, even with a lower value, and refreshes the host,
    /// process and ping fields. Returns false only when no subscriber exists and the node is marked
    /// deleted.
    /// </summary>
    public bool UpdateSubscriptionVersion(string name, int nodeKey, long newVersion)
    {
      using (var ctx = _contextFactory.NewContext())
      {
        if (!GetOrCreateSubscriberState(name, nodeKey, ctx, out var subscriberState))
          return false;

        subscriberState.AppName = _processName;
        subscriberState.HostName = _machineName;
        subscriberState.LastPing = DateTime.UtcNow;
        subscriberState.LastVersion = newVersion;
        ctx.SaveChanges();
      }

      return true;
    }

    /// <summary>
    /// For each server Pk in serverVersions, this updates the matching non-deleted
    /// Subscriber_DbState or adds a new one, then saves once. Example: {3: 120, 5: 80} with an
    /// existing row only for server 3 sets that row to 120 and adds a row for server 5 at 80.
    /// </summary>
    public bool UpdateDbSubscriptionStates(string name, int nodeKey, IDictionary<int, long> serverVersions)
    {
      using (var ctx = _contextFactory.NewContext())
      {
        if (!GetOrCreateSubscriberState(name, nodeKey, ctx, out var subscriberState))
          return false;

        // Get all subscriber Versions
        var allDbStates = ctx.Subscriber_DbState
          .Where(s=>s.IsDeleted == false && s.Subscriber_fk == subscriberState.Subscriber_fk)
          .ToList();

        // With an empty dictionary no rows change, but the save below still commits a newly
        // created Subscriber_State.
        foreach (var serverVersion in serverVersions)
        {
          var dbState =
            allDbStates.FirstOrDefault(s => !s.IsDeleted && s.DatabaseServer_fk == serverVersion.Key);
          if (dbState == null)
          {
            dbState = new Subscriber_DbState()
            {
              DatabaseServer_fk = serverVersion.Key,
              Subscriber_fk = subscriberState.Subscriber_fk,
            };

            ctx.Subscriber_DbState.Add(dbState);
          }
          
          dbState.LastVersion = serverVersion.Value;
        }

        ctx.SaveChanges();
      }

      return true;
    }

    /// <summary>
    /// A new Subscriber is saved at once so its Pk exists for the state's foreign key, while a new
    /// Subscriber_State is only added to the context and the caller must call SaveChanges.
    /// </summary>
    private bool GetOrCreateSubscriberState(string name, int nodeKey, IUnisonDataContext ctx, out Subscriber_State subscriberState)
    {
      subscriberState = null;

      var subscriber = ctx.Subscribers.FirstOrDefault(s => s.NodeFk == nodeKey && s.OwnerId == name && !s.IsDeleted);
      if (subscriber == null)
      {
        // Need to check if the node has been deleted, as version changes can still be triggered for a deleted node.
        // Creating a new subscriber for a deleted node can cause thread deadlocks on shutdown. 
        var nodeExists = ctx.Nodes.Any(n => n.Pk == nodeKey && n.IsDeleted);
        // Refuses only when the node row exists and is marked deleted; a node key with no node row
        // still gets a subscriber.
        if (nodeExists) return false;

        subscriber = new Subscriber
        {
          NodeFk = nodeKey,
          OwnerId = name,
          PingTimeoutSeconds = 300, // Keep pinging or 5 min will timeout and lose the lock
          LockTimeoutSeconds = 259200, // Lock is for 3 days. 
        };

        ctx.Subscribers.Add(subscriber);
        ctx.SaveChanges();
      }

      subscriberState = ctx.Subscriber_State.FirstOrDefault(ss => ss.Subscriber_fk == subscriber.Pk);
      if (subscriberState == null)
      {
        subscriberState = new Subscriber_State
        {
          Subscriber_fk = subscriber.Pk,
        };

        ctx.Subscriber_State.Add(subscriberState);
      }

      return true;
    }

    private IVersion CreateVersion(int nodeKey, string name)
    {
      var nodeEx = LocateNode(nodeKey);
      if (nodeEx == null)
        return null;

      // Built before taking the write lock and thrown away if another thread stored the same key
      // first.
      IVersion newVersion = new VersionInfo(this, _logService, _deviceKey, nodeKey, nodeEx.TreePath, name);
      _versionsLock.EnterWriteLock();
      try
      {
        // Return existing one if it is already there.
        var existingVersion = _versions.FirstOrDefault(v => v.Node.Pk == nodeKey && v.Name == name);
        if (existingVersion == null)
          _versions.Add(newVersion);
        else
          newVersion = existingVersion;
      }
      finally
      {
        _versionsLock.ExitWriteLock();
      }

      return newVersion;
    }

    private Node LocateNode(int nodeKey)
    {
      using (var ctx = _contextFactory.NewContext())
      {
        // Invariant culture keeps the prefix as plain digits whatever the machine's locale.
        string treepathPrefix = _deviceNodeKey.ToString(CultureInfo.InvariantCulture);
        // Only nodes whose TreePath starts with this device's root node key are accepted; any
        // other node yields null.
        return ctx.Nodes.FirstOrDefault(n => n.Pk == nodeKey && n.TreePath.StartsWith(treepathPrefix));
      }
    }

    private void PingVersions()
    {
      // An upgradeable read lock blocks other writers and upgraders but lets Get readers continue
      // during the CheckPing calls; it upgrades to a write lock only when some version fails.
      _versionsLock.EnterUpgradeableReadLock();
      try
      {
        // The failures are materialized first because removing items from _versions while
        // enumerating it would throw.
        var toRemove = _versions.Where(v => !v.CheckPing()).ToList();
        if (toRemove.Any())
        {
          _versionsLock.EnterWriteLock();
          try
          {
            toRemove.ForEach(v => _versions.Remove(v));
          }
          finally
          {
            _versionsLock.ExitWriteLock();
          }
        }
      }
      finally
      {
        _versionsLock.ExitUpgradeableReadLock();
      }
    }
  }
}
