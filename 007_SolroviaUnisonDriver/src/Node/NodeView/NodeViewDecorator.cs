/*
 * Makes a subclass's query usable as a queryable node view by passing enumeration, the expression
 * tree and the query provider through to it. LINQ operators applied to the view therefore compose
 * onto that query.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using JetBrains.Annotations;

namespace Solrovia.Unison.Driver.Node.NodeView
{
  [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
  internal abstract class NodeViewDecorator<T> : IUnisonNodeView<T>
  {
    protected abstract IQueryable<UnisonNode<T>> Query { get; }

    public IEnumerator<UnisonNode<T>> GetEnumerator()
    {
      return Query.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return Query.GetEnumerator();
    }

    public Expression Expression => Query.Expression;
    /// <summary>
    /// The element type is fixed here rather than read from Query.
    /// </summary>
    public System.Type ElementType => typeof(UnisonNode<T>);
    public IQueryProvider Provider => Query.Provider;
  }
}
