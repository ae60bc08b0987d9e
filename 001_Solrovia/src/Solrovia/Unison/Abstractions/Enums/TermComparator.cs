/*
 * Numbers term comparisons; NotEqual is 0, so a default value is NotEqual.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum TermComparator
    {
        NotEqual = 0,
        Equal = 1,
        GreaterThan = 2,
        LessThan = 3
    }
}
