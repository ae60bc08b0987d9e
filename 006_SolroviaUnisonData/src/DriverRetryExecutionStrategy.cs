/*
 * Tells Entity Framework's retry loop in DbExecutionStrategy to retry only SqlExceptions that
 * carry a listed error number, and logs a warning before each retry; the second constructor sets
 * the retry count and the maximum delay.
 */
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Linq;
using Solrovia.Unison.Common.Logger;

namespace Solrovia.Unison.Data
{
    public class DriverRetryExecutionStrategy : DbExecutionStrategy
    {
        private static readonly int[] RetryErrorCodes = { 1205 };

        public DriverRetryExecutionStrategy()
        {
        }

        public DriverRetryExecutionStrategy(int maxRetry, System.TimeSpan maxDelay)
            : base(maxRetry, maxDelay)
        {
        }

        protected override bool ShouldRetryOn(System.Exception ex)
        {
            var sqlException = ex as SqlException;
            if (sqlException == null) return false;

            // Scans every SqlError in the collection, so a listed number anywhere qualifies even
            // when the logged top-level Number differs.
            if (!(from SqlError x in sqlException.Errors
                   where RetryErrorCodes.Contains(x.Number)
                   select x).Any())
            {
                return false;
            }

            SupervisorLog.Warning($"SQL DB Exception encountered #{sqlException.Number} ({sqlException.Message}) - Will Retry");
            return true;
        }
    }
}
