/*
 * Declares an empty internal class in the extensions namespace.
 */
namespace Solrovia.Unison.Data.Extensions
{
    internal class NamespaceDoc
    {
    }
}
