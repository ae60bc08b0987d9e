namespace Solrovia.Unison.Data.Repositories
{
    /// <summary>
    /// Documentation only class
    /// </summary>
    internal class NamespaceDoc
    {
    }
}
