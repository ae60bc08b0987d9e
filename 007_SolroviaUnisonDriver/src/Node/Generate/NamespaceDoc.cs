/*
 * Empty class with no members; it holds no state or behaviour.
 */
namespace Solrovia.Unison.Driver.Node.Generate
{
    class NamespaceDoc
    {
    }
}
