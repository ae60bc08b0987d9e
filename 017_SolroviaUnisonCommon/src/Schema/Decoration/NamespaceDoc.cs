/*
 * Declares an internal class with no members or behaviour in the decoration namespace.
 */
namespace Solrovia.Unison.Common.Schema.Decoration
{
    class NamespaceDoc
    {
    }
}
