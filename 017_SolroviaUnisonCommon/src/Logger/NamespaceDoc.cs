/*
 * Declares an empty internal class in this namespace, with no members.
 */
namespace Solrovia.Unison.Common.Logger
{
    internal class NamespaceDoc
    { }   
}
