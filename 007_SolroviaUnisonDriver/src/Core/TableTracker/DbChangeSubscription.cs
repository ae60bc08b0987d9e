using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Solrovia.Unison.Model.Interfaces;
using Solrovia.Unison.Model.TableTracker;

namespace Solrovia.Unison.Driver.Core.TableTracker
{
  /// <summary>
  /// Watches one entity table and passes the callback the rows changed between LastVersion and the
  /// new table version.
  /// </summary>
  internal class DbChangeSubscription<T> : DbChangeSubscriptionBase, IChangeSubscription<T> where T : class, IKey, IVersionable
  {
    private readonly object _syncObj = new object();
    private Action<IChangeSubscription<T>, IEnumerable<T>, TableVersionInfo> _callback;
    private TableVersionInfo _lastTableVersionInfoChanged = null;
    private bool _allowProxyCreation;
    private ChangeSubscription _changeSubscription;

    public DbChangeSubscription(ITableChangeMonitor tableChangeMonitor, IRepositoryFactory repositoryFactory, int nodePk)
      : base(tableChangeMonitor, GetTableNameFromType(typeof(T)), repositoryFactory, nodePk)
    {
    }

    public override void TableVersionChanged(TableVersionInfo tableVersionInfo)
    {
      _lastTableVersionInfoChanged = tableVersionInfo;
      TriggerCallback(tableVersionInfo);
    }

    /// <summary>
    /// With tracking disabled, changes made during the pause are skipped by moving to the current
    /// database version and persisting it. With tracking enabled, the last change seen while paused
    /// is replayed, and TriggerCallback ignores it if it is not above LastVersion.
    /// </summary>
    public override void Resume()
    {
      // Resume here only if tracking is disabled only. 
      // When tracking is enabled then the subscription has not be paused and no need to update the last version.
      if (IsPausedWithTrackingEnabled == false)
      {
        LastVersion = TableChangeMonitor.CurrentDatabaseVersion;
        PersistLastVersion(LastVersion);
        lock (_syncObj)
        {
          IsPaused = false;
        }
      }
      else
      {
        lock (_syncObj)
        {
          IsPaused = false;
        }
        // if there's any changes, trigger
        if (_lastTableVersionInfoChanged != null)
        {
          TriggerCallback(_lastTableVersionInfoChanged);
        }
      }
    }

    /// <summary>
    /// Must be called before any change arrives, because TriggerCallback invokes _callback. Returns
    /// this so calls can be chained.
    /// </summary>
    public IChangeSubscription<T> Subscribe(Action<IChangeSubscription<T>, IEnumerable<T>, TableVersionInfo> callback,
                                            bool allowProxyCreationOnEntity = true)
    {
      _callback = callback;
      _changeSubscription = TableChangeMonitor.Subscribe(this);
      _allowProxyCreation = allowProxyCreationOnEntity;
      return this;
    }

    public bool Unsubscribe()
    {
      StopTimer();
      return TableChangeMonitor.Unsubscribe(_changeSubscription);
    }

    ///<summary>
    /// NOTE: We don't support the hierarchical definition of includes. ie: .Include(x = x.Objects.Select(o => o.Property).Select(p => p.SomeOtherObject))
    ///       It would be nice in future if someone could make it work, however the code would need to be transformed significantly enough to permit implementation.
    ///       The metadata for building instructions would need to be augmented to permit answers about the 'collection' state of a set of includes, ie: in the hierarchy above is Property a collection?
    ///</summary>
    public IChangeSubscription<T> Include(Expression<Func<T, object>> expression)
    {
      if (expression.Body is MethodCallExpression)
      {
        ProccessMethodCallExpression((expression.Body as MethodCallExpression));
      }

      if (expression.Body is MemberExpression)
      {
        GetMemberExpressionType((expression.Body as MemberExpression));
      }

      return this;
    }

    /// <summary>
    /// The paused and already-seen checks come first, so those cases return before any database
    /// query.
    /// </summary>
    private void TriggerCallback(TableVersionInfo tableVersionInfo)
    {
      if (IsPaused)
        return;

      if (tableVersionInfo.Version <= LastVersion)
        return;

      // only proccess if the node hasn't been deleted, otherwise unsubscribe
      if (IsSubscribingNodeDeleted())
      {
        Unsubscribe();
        return;
      }

      // The changed rows are fully loaded before the repository is disposed.
      var changes = RecentChanges(tableVersionInfo);
      var listChanges = changes as IList<T> ?? changes.ToList();

      if ((changes != null) && listChanges.Any())
      {
        // The callback may pause the subscription. LastVersion then stays unchanged, so Resume can
        // replay or skip this range.
        _callback(this, listChanges, tableVersionInfo);
      }

      // Check if subscription has been paused in the callback.
      if (IsPaused == false)
        LastVersion = tableVersionInfo.Version;
    }

    private IEnumerable<T> RecentChanges(TableVersionInfo tableVersionInfo)
    {
      using (var repo = RepositoryFactory.GetQueryRepository<T>(_allowProxyCreation))
      {
        return repo?.ChangesSince(LastVersion, tableVersionInfo.Version)
                  .AsParallel()
                  .ToList();
      }
    }

    /// <summary>
    /// A missing node counts as deleted.
    /// </summary>
    private bool IsSubscribingNodeDeleted()
    {
      using (var nodeRepo = RepositoryFactory.GetNodeRepository(_allowProxyCreation))
      {
        var node = nodeRepo.GetByKey(NodePk);
        // if null or it has been deleted
        return (node == null || node.IsDeleted);
      }
    }
  }
}
