/*
 * Filters table change notifications by table name and lists the tables of interest.
 */
using System.Collections.Generic;

namespace Solrovia.Unison.Driver.Core.TableTracker
{
    interface ITableChangeFilter
    {
        bool InterestedInTable(string tableName);

        IEnumerable<string> Tables { get; }
    }
}
