using System.Linq;

namespace Solrovia.Unison.Driver.Node
{
    /// <summary>
    /// Queryable view of the nodes of a snapshot whose configuration is a T.
    /// </summary>
    public interface IUnisonNodeView<T> : IQueryable<UnisonNode<T>>
    {
    }
}
