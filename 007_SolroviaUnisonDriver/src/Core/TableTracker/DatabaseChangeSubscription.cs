/*
 * Subscription that, when run, hands the whole batched DatabaseVersionInfo to its action in one
 * call, skipping the call when GetBatchedWork returns null.
 */
using System;

namespace Solrovia.Unison.Driver.Core.TableTracker
{
  internal class DatabaseChangeSubscription : ChangeSubscription
  {
    private readonly Action<DatabaseVersionInfo> _action;

    public DatabaseChangeSubscription(ITableChangeFilter filter, Action<DatabaseVersionInfo> action) : base(filter)
    {
      _action = action;
    }

    public override void DoWork()
    {
      var work = GetBatchedWork();
      if (work != null)
      {
        _action(work);
      }
    }
  }
}
