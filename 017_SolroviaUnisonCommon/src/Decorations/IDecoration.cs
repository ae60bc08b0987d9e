namespace Solrovia.Unison.Common.Decorations
{
    /// <summary>
    /// Base Schema Writer interface, holds the internal reference to the actual decoration
    /// </summary>
    public interface IDecoration
    {
        /// <summary>
        /// Access to the decoration 
        /// </summary>
        object Decoration { get; set; }
    }

    /// <summary>
    /// Non-generic view of a decoration store so stores can be handled without knowing decoration
    /// types.
    /// </summary>
    public interface IDecorationRepository
    {
        void Add(IDecoration decoration);
        /// <summary>
        /// Each call returns the current contents of the store.
        /// </summary>
        System.Collections.Generic.IEnumerable<IDecoration> Decorations { get; }
    }
}
