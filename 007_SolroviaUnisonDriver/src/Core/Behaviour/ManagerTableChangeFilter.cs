/*
 * Holds the table names a manager cares about, always including the node table, and answers
 * membership by binary search.
 */
using System.Collections.Generic;
using Solrovia.Unison.Driver.Core.TableTracker;
using Solrovia.Unison.Model.TableTracker;

namespace Solrovia.Unison.Driver.Core.Behaviour
{
    internal class ManagerTableChangeFilter : ITableChangeFilter
    {
        private List<string> _tables;

        public ManagerTableChangeFilter(params string[] tableNames)
        {
            _tables = new List<string>();

            _tables.AddRange(tableNames);

            if (!_tables.Contains(TableNames.Node))
            {
                _tables.Add(TableNames.Node);
            }

            // BinarySearch needs the sorted list; both calls use the default string comparer. For
            // example, ("B", "A") plus the node table becomes one sorted three-item list.
            _tables.Sort();
        }

        public bool InterestedInTable(string tableName)
        {
            return _tables.BinarySearch(tableName) > -1;
        }

        public IEnumerable<string> Tables => _tables;
    }
}
