/*
 * Declares an empty internal class in this namespace, with no members or behaviour.
 */
namespace Solrovia.Unison.Common.Decorations
{
    internal class NamespaceDoc
    {}
}
