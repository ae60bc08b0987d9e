using System.Collections.Generic;
using Solrovia.Unison.Driver.Node;
using Solrovia.Unison.Driver.Node.Snapshot;

namespace Solrovia.Unison.Driver.Loading
{
    /// <summary>
    /// Represents an abstraction of a node loader that knows how to interact with the database to get a current representation of
    /// nodes under control of an instance of the driver.
    /// </summary>
    interface IUnisonNodeLoader
    {
        /// <summary>
        /// Returns the nodes changed since startVersion.
        /// </summary>
        IEnumerable<UnisonNode> LoadNodes(int rootNodePk, long startVersion);
        /// <summary>
        /// Builds a new snapshot from headSnapshot, so only later changes need loading.
        /// </summary>
        NodeSnapshot LoadNodes(int rootNodePk, NodeSnapshot headSnapshot);
        /// <summary>
        /// Full load with no base snapshot.
        /// </summary>
        NodeSnapshot LoadNodes(int rootNodePk);
    }
}
