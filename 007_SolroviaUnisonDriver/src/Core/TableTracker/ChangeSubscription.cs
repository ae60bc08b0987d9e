/*
 * Base for table-change subscriptions: a batched legacy task over DatabaseVersionInfo that judges
 * a changed table relevant by passing its table name to the filter.
 */
using Solrovia.Unison.Common.Tasks.Legacy;
using Solrovia.Unison.Model.TableTracker;

namespace Solrovia.Unison.Driver.Core.TableTracker
{
  internal class ChangeSubscription: BatchedLegacyTask<DatabaseVersionInfo>
  {
    private readonly ITableChangeFilter _filter;

    public ChangeSubscription(ITableChangeFilter filter)
    {
      _filter = filter;
    }

    public bool InterestedIn(TableVersionInfo newDetails)
    {
      return _filter.InterestedInTable(newDetails.TableName);
    }
  }
}
