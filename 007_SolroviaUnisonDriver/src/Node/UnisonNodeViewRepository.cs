using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Driver.Node.NodeView;

namespace Solrovia.Unison.Driver.Node
{
    /// <summary>
    /// Builds and caches, per configuration type, the views of the nodes whose configuration is of
    /// that type (derived types included, cloned into UnisonNode&lt;T&gt;). The node list is copied
    /// when the repository is made, so later merges into a shared node set do not reach it.
    /// </summary>
    internal class UnisonNodeViewRepository : IUnisonNodeViewRepository
    {
        private readonly IEnumerable<UnisonNode> _nodes;
        private readonly ConcurrentDictionary<Tuple<Type, bool>, object> _views = new ConcurrentDictionary<Tuple<Type, bool>, object>();

        public UnisonNodeViewRepository(IEnumerable<UnisonNode> nodes)
        {
            _nodes = nodes.ToList();
        }

        public IUnisonNodeView<T> Get<T>(bool includeDeleted = false)
        {
            return (IUnisonNodeView<T>) _views.GetOrAdd(Tuple.Create(typeof(T), includeDeleted), key => new NodeView<T>(
                _nodes.Where(n => n.PropertyData is T && (includeDeleted || !n.IsDeleted))
                      .Select(n => n.CastOrCloneTo<T>())
                      .ToList()));
        }

        private class NodeView<T> : NodeViewDecorator<T>
        {
            public NodeView(IEnumerable<UnisonNode<T>> nodes)
            {
                Query = nodes.AsQueryable();
            }

            protected override IQueryable<UnisonNode<T>> Query { get; }
        }
    }
}
