/*
 * Keeps one NodeContext per node Pk in a concurrent dictionary: Allocate creates it, Deallocate
 * removes it and For looks it up.
 */
using System.Collections.Concurrent;

namespace Solrovia.Unison.Driver.Core.Behaviour
{
    internal class NodeContextAllocator : INodeContextProvider
    {
        public void Allocate(INodeEssence node)
        {
            // TryAdd keeps the existing context when the Pk is already allocated.
            _contexts.TryAdd(node.Pk, new NodeContext(node));
        }

        public void Deallocate(int nodePk)
        {
            _contexts.TryRemove(nodePk, out INodeContext removed);
        }
        public INodeContext For(INodeIdentifier nodeId)
        {
            // A null id, or a Pk that was never allocated, yields null.
            if (nodeId == null) return null;

            _contexts.TryGetValue(nodeId.Pk, out INodeContext context);

            return context;
        }

        private readonly ConcurrentDictionary<int, INodeContext> _contexts = new ConcurrentDictionary<int, INodeContext>();
    }

}
