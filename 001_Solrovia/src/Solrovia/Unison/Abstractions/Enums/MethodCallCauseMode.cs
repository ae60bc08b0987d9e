/*
 * Numbers whether a method call cause is none, optional or required.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum MethodCallCauseMode
    {
        None = 0,
        Optional = 1,
        Required = 2
    }
}
