/*
 * Runs change processing for one node as a task: each run checks the domain and manager versions
 * against CurrentVersion, gets the node context and calls the subclass's ProcessChanges, which may
 * use the protected helpers to resolve a handler in a per-run lifetime scope and pass it changes
 * or a full synchronize list. CurrentVersion advances only on success.
 */
using System;
using System.Collections.Generic;
using Autofac;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Driver.Command;
using Solrovia.Unison.Driver.Core.Version;
using Solrovia.Unison.Driver.Status.Engine;

namespace Solrovia.Unison.Driver.Core.Behaviour
{
    internal abstract class BaseChangeHandlerTask<TNodeType, TChangeType> : BaseHandlerTask
{
  private readonly INodeContextProvider _contextAllocator;
  /// <summary>
  /// Holds the last change set whose handling failed; it is set to null after a success, so a value
  /// here means a retry is pending.
  /// </summary>
  protected ChangeSet<TChangeType> CachedChangeSet;

  /// <summary>
  /// Task version seen by the last GetChanges call; a later TaskVersion below it marks the cache as
  /// stale.
  /// </summary>
  private long _lastVersion;
  protected abstract long ManagerVersion { get; }
  protected abstract long DomainVersion { get; }

  /// <summary>
  /// An implementation may call one of the protected helpers below; whatever it leaves in
  /// newVersion is stored as the domain version when it returns true.
  /// </summary>
  protected abstract bool ProcessChanges(INodeContext nc, ref long newVersion);

  protected abstract IEnumerable<TChangeType> GetSynchronizeList(ref long newVersion);

  protected abstract ChangeSet<TChangeType> GetChanges(long fromVersion, ref long newVersion);

  protected BaseChangeHandlerTask(IVersion version, ILogChannel logChannel, IDriverLevelCodeHandler handler, ILifetimeScope container, INodeContextProvider contextAllocator)
   : base(version, logChannel, handler, container)
  {
    _contextAllocator = contextAllocator;
    OnWorkAction = TaskHandler;
  }

  private bool TaskHandler()
  {
    // Versions are read once so Update stores the same values that were checked, even if the
    // sources move on during processing.
    var localManagerVersion = ManagerVersion;
    var localDomainVersion = DomainVersion;
    var localDatabaseVersions = DatabaseVersions;

    if(!CurrentVersion.RequiresProcessing(localDomainVersion, localManagerVersion)) { return true; }

    if(!CheckForValidVersion()) { return false; }

    var nc = _contextAllocator.For(Node);
    if(nc == null) { return false; }

    var success = ProcessChanges(nc, ref localDomainVersion);
    if(success) { CurrentVersion.Update(localDomainVersion, localManagerVersion, localDatabaseVersions); }

    return success;
  }

  protected virtual IDictionary<int, long> DatabaseVersions => null;

  protected bool ProcessAndCacheChanges<THandlerType, THandlerChangeType, TChangesetType>(INodeContext nc, ref long newVersion)
    where THandlerType : class, IUpdateHandler<TNodeType, THandlerChangeType, TChangesetType>
    where TChangesetType : ChangeSet<TChangeType>, IEnumerable<THandlerChangeType>
  {
    bool result;
    using(var container = BeginLifetimeScope(nc))
    {
      var handler = container.Resolve<THandlerType>();

      var changeSet = GetChanges<TChangesetType>(ref newVersion);

      // When synchronized, an empty change set succeeds without calling the handler; otherwise the
      // handler gets a full Synchronize, falling back to Update if a NotImplementedException
      // reaches this catch.
      if(CurrentVersion.IsSynchronized)
      {
        result = changeSet.IsEmpty || DriverCodeHandler.HandleWithoutRethrow(() => handler.Update(nc, changeSet), "Update");
      }
      else
      {
        try
        {
          result = DriverCodeHandler.HandleAndIgnoreNotImplementedException(() => handler.Synchronize(nc, changeSet), "Synchronize");
        }
        catch(NotImplementedException)
        {
          //Default to Update if a Synchronize has not been implemented
          result = changeSet.IsEmpty || DriverCodeHandler.HandleWithoutRethrow(() => handler.Update(nc, changeSet), "Update");
        }
      }

      // Keeping the failed set lets the next GetChanges call return it again instead of fetching,
      // when its version still matches.
      CachedChangeSet = result ? null : changeSet;
    }
    return result;
  }

  private TChangesetType GetChanges<TChangesetType>(ref long newVersion)
    where TChangesetType : ChangeSet<TChangeType>
  {
    var currentVersion = TaskVersion;
    // Example: a cached set with Version 12, newVersion 12, _lastVersion 10 and TaskVersion 10 is
    // reused; if TaskVersion fell to 8 the set is fetched again from 8. With no cache the
    // null-conditional compare is false, so it always fetches.
    var changes = IsVersionSameAsCachedVersion(newVersion) && !HasSubscriptionVersionBeenUnsychronized(currentVersion)
     ? CachedChangeSet
     : GetChanges(currentVersion, ref newVersion);

    _lastVersion = currentVersion;

    return (TChangesetType)changes;
  }

  protected virtual bool IsVersionSameAsCachedVersion(long newVersion) { return CachedChangeSet?.Version == newVersion; }
  private bool HasSubscriptionVersionBeenUnsychronized(long currentVersion) { return _lastVersion > currentVersion; }

  protected bool ProcessAndCacheChanges<THandlerType, TChangesetType>(INodeContext nc, ref long newVersion)
    where THandlerType : class, IUpdateHandler<TNodeType, TChangeType>
    where TChangesetType : ChangeSet<TChangeType>
  {
    var changes = GetChanges<TChangesetType>(ref newVersion);

    bool result;
    using(var lifetimeScope = BeginLifetimeScope(nc))
    {
      var handler = lifetimeScope.Resolve<THandlerType>();

      result = CurrentVersion.IsSynchronized
       ? HandleUpdate(handler, nc, changes)
       : HandleSynchronize(handler, nc, changes.GetAsChangeData());
    }
    CachedChangeSet = result ? null : changes;

    return result;
  }

  /// <summary>
  /// Unlike the ProcessAndCacheChanges variants this neither reads nor sets CachedChangeSet:
  /// synchronized runs fetch changes from TaskVersion, others pass the full list from
  /// GetSynchronizeList.
  /// </summary>
  protected bool ProcessChanges<THandlerType>(INodeContext nc, ref long newVersion)
    where THandlerType : IUpdateHandler<TNodeType, TChangeType>
  {
    try
    {
      using(var lifetimeScope = BeginLifetimeScope(nc))
      {
        var handler = lifetimeScope.Resolve<THandlerType>();

        if(CurrentVersion.IsSynchronized)
        {
          var changes = GetChanges(TaskVersion, ref newVersion);
          return HandleUpdate(handler, nc, changes);
        }

        var allItems = GetSynchronizeList(ref newVersion);
        return HandleSynchronize(handler, nc, allItems);
      }
    }
    catch(Exception exception)
    {
      // Any exception, including one from resolving the handler, is logged and turned into a
      // failed run rather than propagated.
      LogChannel.Error("Unexpected exception while processing changes:", exception);
      return false;
    }
  }

  protected bool ProcessChanges<THandlerType, TChangesetType>(INodeContext nc, ref long newVersion)
    where THandlerType : class, IUpdateHandler<TNodeType, TChangeType, TChangesetType>
    where TChangesetType : ChangeSet<TChangeType>
  {
    try
    {
      using(var lifetimeScope = BeginLifetimeScope(nc))
      {
        var handler = lifetimeScope.Resolve<THandlerType>();

        if(CurrentVersion.IsSynchronized)
        {
          var changes = (TChangesetType)GetChanges(TaskVersion, ref newVersion);
          return HandleUpdate(handler, nc, changes);
        }

        var allItems = GetSynchronizeList(ref newVersion);
        return HandleSynchronize(handler, nc, allItems);
      }
    }
    catch(Exception exception)
    {
      LogChannel.Error("Unexpected exception while processing changes:", exception);
      return false;
    }
  }

  /// <summary>
  /// Subclasses return false to fail the run before the node context is requested.
  /// </summary>
  protected virtual bool CheckForValidVersion() { return true; }
}
}
