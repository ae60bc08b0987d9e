/*
 * Declares an empty internal class with no members or behaviour.
 */
namespace Solrovia.Unison.Common.Schema
{
    internal class NamespaceDoc
    {
    }
}
