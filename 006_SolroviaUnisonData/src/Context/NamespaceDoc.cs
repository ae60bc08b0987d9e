/*
 * Declares an empty internal class in the data context namespace.
 */
namespace Solrovia.Unison.Data.Context
{
    internal class NamespaceDoc
    {
    }
}
