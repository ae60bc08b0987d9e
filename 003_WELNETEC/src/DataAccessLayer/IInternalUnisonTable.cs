using System.Collections.Generic.Extensions;
using System.Data;
using System.Linq.Expressions;
using Microsoft.Extensions.Logging;
using NeoLinq;
using NeoLinq.Execute;
using Solrovia.Unison.Abstractions.Interfaces;
using Solrovia.Unison.Common;
using Solrovia.Unison.Common.Debugging;
using Solrovia.Unison.Licensing;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// A table that collects rows for bulk insert; BulkInsertCount gives how many are pending until
    /// ClearBulkInserts is called.
    /// </summary>
    interface IInternalUnisonTable : INeoTable
    {
        int BulkInsertCount { get; }
        DataTable GetBulkInsertTable();
        void ClearBulkInserts();
    }
}
