using System;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.SqlServer;
using System.Threading;

namespace Solrovia.Unison.Data
{
    public class UnisonDataConfiguration : DbConfiguration
    {
        /// <summary>
        /// Per-thread slot, so the transaction flag set on one thread never changes the strategy
        /// chosen on another.
        /// </summary>
        private static LocalDataStoreSlot _slot = Thread.AllocateNamedDataSlot("UnsionDataConfiguration.UsingTransaction");

        public UnisonDataConfiguration()
        {
            SetProviderServices("System.Data.SqlClient", SqlProviderServices.Instance);
            // EF calls this factory each time it needs a strategy, so the choice follows the flag
            // at that moment rather than at configuration time.
            SetExecutionStrategy("System.Data.SqlClient", () =>
            {
                // A retrying strategy cannot be used inside a user-opened transaction, since
                // replaying one command would not replay the earlier work of that transaction.
                if (UsingTransaction)
                {
                    return new DefaultExecutionStrategy();
                }
                return new DriverRetryExecutionStrategy();
            });
        }

        /// <summary>
        /// This should be set to true when there is an active database transaction.  In this case the
        /// retry execution strategy will not be used as a retry operation might roll back the transaction
        /// and shouldn't be done automatically.
        /// </summary>
        public static bool UsingTransaction
        {
            // A thread that never set the slot reads null, which is treated as false.
            get { return (bool?)(Thread.GetData(_slot)) ?? false; }
            set { Thread.SetData(_slot, value); }
        }
    }
}
