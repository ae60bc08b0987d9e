/*
 * Declares an empty internal class with no members in this namespace.
 */
namespace Solrovia.Unison.Common.Tasks
{
    internal class NamespaceDoc
    {
    }
}
