/*
 * Joins filter parameters with And (0) or Or (1), numbered implicitly.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum FilterParamOperation
    {
        And,
        Or
    }
}
