/*
 * Compares an object with another one, untyped or typed, and returns their Difference.
 */
namespace Solrovia.Unison.Common.Difference
{
    public interface IDiffable
    {
        Difference Diff(object comparee);
    }

    public interface IDiffable<T> : IDiffable
    {
        Difference Diff(T comparee);
    }
}
