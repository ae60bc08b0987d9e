using Solrovia.Unison.Abstractions.Enums;

namespace Solrovia.Unison.Abstractions.Interfaces
{
    /// <summary>
    /// Node in a term expression tree.
    /// </summary>
    public interface ITermExpression : IDatastoreEntity
    {
        ExpressionType Type { get; set; }

        /// <summary>
        /// Marches the refs upwards
        /// </summary>
        string TreePath { get; }
    }
}
