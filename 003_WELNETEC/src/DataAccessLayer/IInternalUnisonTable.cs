/*
 * Adds bulk-insert support to an INeoTable: a bulk-insert count, the bulk inserts as a DataTable,
 * and a call that clears them.
 */
using System.Data;
using System.Linq.Expressions;
using Microsoft.Extensions.Logging;
using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;
using Solrovia.Unison.Common;

namespace WELNETEC.DataAccessLayer
{
    interface IInternalUnisonTable : INeoTable
    {
        int BulkInsertCount { get; }
        DataTable GetBulkInsertTable();
        void ClearBulkInserts();
    }
}
