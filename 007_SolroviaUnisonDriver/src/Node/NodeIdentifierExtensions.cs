namespace Solrovia.Unison.Driver.Node
{
    /// <summary>
    /// Compares node identifiers by Pk; a missing identifier (e.g. the parent of a root) matches
    /// only another missing one, and never a key.
    /// </summary>
    internal static class NodeIdentifierExtensions
    {
        public static bool Matches(this INodeIdentifier node, INodeIdentifier other)
        {
            return node == null ? other == null : other != null && node.Pk == other.Pk;
        }

        public static bool Matches(this INodeIdentifier node, int pk)
        {
            return node != null && node.Pk == pk;
        }
    }
}
