/*
 * Declares an empty internal class with no members in this namespace.
 */
namespace Solrovia.Unison.Driver.Node.Modifier
{
  internal class NamespaceDoc
  {
  }
}
