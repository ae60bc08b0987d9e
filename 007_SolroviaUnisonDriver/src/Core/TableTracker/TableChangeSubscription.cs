/*
 * Subscription that, when run, calls its action once for each table entry in the batched
 * DatabaseVersionInfo, so every changed table is reported separately; nothing runs when
 * GetBatchedWork returns null.
 */
using System;
using Solrovia.Unison.Model.TableTracker;

namespace Solrovia.Unison.Driver.Core.TableTracker
{
  internal class TableChangeSubscription : ChangeSubscription
  {
    private readonly Action<TableVersionInfo> _action;

    public TableChangeSubscription(ITableChangeFilter filter, Action<TableVersionInfo> action) : base(filter)
    {
      _action = action;
    }

    public override void DoWork()
    {
      var work = GetBatchedWork();
      if (work != null)
      {
        foreach (var detail in work)
        {
          _action(detail);
        }
      }

    }
  }
}
