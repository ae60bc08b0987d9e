namespace Solrovia.Unison.Driver.Node
{
    /// <summary>
    /// Repository of type specific node lookup lists - used internally
    /// to get fast access to managed nodes of a particular type
    /// </summary>
    interface IUnisonNodeViewRepository
    {
        /// <summary>
        /// Get a view of UnisonNodes of a given configuration type
        /// </summary>
        IUnisonNodeView<T> Get<T>(bool includeDeleted = false);
    }
}
