/*
 * Loads node snapshots inside a snapshot-isolation transaction. The override opens a fresh data
 * context, wraps it in a snapshot transaction, and passes that transaction's context to the base
 * class's context-taking InternalLoadNodes.
 */
using System.Data.SqlClient;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Data;
using Solrovia.Unison.Driver.Node.Snapshot;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.Loading
{
    class SnapshotIsolationUnisonNodeLoader : UnisonNodeLoader
    {
        readonly IUnisonDataContextFactory _dbFactory;
        public SnapshotIsolationUnisonNodeLoader(IUnisonDataContextFactory unisonDataContextFactory, UnisonNodeCreator unisonNodeCreator, IDriverLogger logger) : base(unisonDataContextFactory, unisonNodeCreator, logger)
        { 
            _dbFactory = unisonDataContextFactory;
        }

        protected override NodeSnapshot InternalLoadNodes(int rootNodePk, long startVersion, NodeSnapshot headSnapshot)
        {
            // The using block disposes the transaction once the base load returns or throws, so
            // every read in one load shares a single snapshot.
            using(var transaction = UnisonDataTransaction.SnapshotFor(_dbFactory.NewContext()))
            {
                var context = transaction.Context;
                return InternalLoadNodes(context, rootNodePk, startVersion, headSnapshot);
            }
        }
    }
}
