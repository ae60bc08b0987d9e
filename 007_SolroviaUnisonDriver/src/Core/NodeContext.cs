/*
 * Per-node context: a LazyGrabBag for keyed values, plus the node's essence, its lifetime handler
 * and a list of handler tasks.
 */
using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Driver.Core.Behaviour;
using Solrovia.Unison.Driver.Lifetime;

namespace Solrovia.Unison.Driver.Core
{
    internal class NodeContext : LazyGrabBag, INodeContext
    {
        private List<IHandlerTask> _tasks;

        internal INodeEssence Node { get; }
        internal ILifetimeHandler LifetimeHandler { get; set; }
        /// <summary>
        /// The list is created by the first AddHandlerTask call, so until then Tasks yields an
        /// empty sequence instead of null.
        /// </summary>
        internal IEnumerable<IHandlerTask> Tasks => _tasks ?? Enumerable.Empty<IHandlerTask>();

        public NodeContext(INodeEssence node)
        {
            Node = node;
        }

        internal void AddHandlerTask(IHandlerTask task)
        {
            if (_tasks == null)
            {
                _tasks = new List<IHandlerTask>();
            }
            _tasks.Add(task);
        }

        public int Pk { get { return Node.Pk; } }
    }
}
