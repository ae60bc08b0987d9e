/*
 * One expression in an area of responsibility: its type, an optional comparator, a string
 * comparison value and a read-only tree path.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using Solrovia.Unison.Abstractions.Enums;

    public interface IAreaOfResponsibilityExpression : IDatastoreEntity
    {
        ExpressionType Type { get; set; }

        /// <summary>
        /// The comparator is nullable, unlike the one on INodeTypeMethod.
        /// </summary>
        TermComparator? Comparator { get; set; }

        string ComparisonValue { get; set; }

        string TreePath { get; }
    }
}
