using System.Collections.Generic;

namespace Solrovia.Unison.Driver.Core.TableTracker
{
    internal class CustomTableChangeFilter : ITableChangeFilter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomTableChangeFilter"/> class.
        /// </summary>
        /// <param name="tableNames">Name of the table.</param>
        public CustomTableChangeFilter(params string[] tableNames)
        {
            // The list is kept sorted because InterestedInTable uses a binary search.
            _tables.AddRange(tableNames);
            _tables.Sort();
        }

        /// <summary>
        /// Adds the table.
        /// </summary>
        /// <param name="table">The table.</param>
        public void AddTable(string table)
        {
            // Duplicates are skipped, so each table name appears once.
            if (_tables.Contains(table))
            {
                return;
            }
            _tables.Add(table);
            _tables.Sort();
        }

        /// <summary>
        /// Determines whether [is interested in table] [the specified name].
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <returns>
        ///   <c>true</c> if [is interested in table] [the specified name]; otherwise, <c>false</c>.
        /// </returns>
        public bool InterestedInTable(string tableName)
        {
            // BinarySearch returns a negative number when the name is missing, so any index of 0
            // or more means a match. Matching is case-sensitive.
            return _tables.BinarySearch(tableName) > -1;
        }

        /// <summary>
        /// Gets the tables.
        /// </summary>
        /// <value>
        /// The tables.
        /// </value>
        public IEnumerable<string> Tables
        {
            get { return _tables; }
        }

        private List<string> _tables = new List<string>();
    }
}
