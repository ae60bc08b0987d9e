/*
 * Filter comparison kinds numbered implicitly from 0 (Contains) to 10 (EqualsChild), so inserting
 * a member shifts all later values.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum FilterParamCondition
    {
        Contains,
        ContainsNot,
        Equals,
        EqualsNot,
        StartsWith,
        EndsWith,
        MoreThan,
        LessThan,
        MoreThanOrEquals,
        LessThanOrEquals,
        EqualsChild
    }
}
