/*
 * Builds a NodeStatusAdapter for a node identifier behind four factory interfaces, so writing,
 * reading, visibility and definition callers share one construction path and one status provider.
 */
using Solrovia.Unison.Common;
using Solrovia.Unison.Driver.Node;
using Solrovia.Unison.Driver.Status.Engine;
using System.Linq.Expressions;

namespace Solrovia.Unison.Driver.Status
{
    internal class NodeStatusAdapterFactory : IStatusWriterFactory, IStatusReaderFactory, IStatusVisibilityModifierFactory, IStatusDefinerFactory
    {
        readonly INodeSnapshotProvider _nodes;
        readonly IStatusProvider _provider;

        public NodeStatusAdapterFactory(INodeSnapshotProvider nodes, IStatusProvider provider)
        {
            _nodes = nodes;
            _provider = provider;
        }

        /// <summary>
        /// Looks the node up in a fresh snapshot on each call. When the node is absent, placeholder
        /// name and label texts are used, but the adapter still targets nodeId.Pk.
        /// </summary>
        private NodeStatusAdapter AdapterFor(INodeIdentifier nodeId)
        {
	        UnisonNode node = _nodes.Get().WithId(nodeId);
            string nodeName = node != null ? node.Name : "Undefined Node Name";
            string nodeLabel = node != null ? node.Label : "Undefined Node Label";

            return new NodeStatusAdapter(nodeId.Pk, nodeName, nodeLabel, _provider);
        }

        /// <summary>
        /// Every For call returns a new adapter; none is cached between calls.
        /// </summary>
        IStatusWriter IStatusWriterFactory.For(INodeIdentifier nodeId)
        {
            return AdapterFor(nodeId);
        }

        IStatusReader IStatusReaderFactory.For(INodeIdentifier nodeId)
        {
            return AdapterFor(nodeId);
        }

        IStatusVisibilityModifier IStatusVisibilityModifierFactory.For(INodeIdentifier nodeId)
        {
            return AdapterFor(nodeId);
        }

        IStatusDefiner IStatusDefinerFactory.For(INodeIdentifier nodeId)
        {
            return AdapterFor(nodeId);
        }
    }
}
