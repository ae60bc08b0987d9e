namespace Solrovia.Unison.Common.Schema
{
    /// <summary>
    /// Interface CardProfileRelationDecoration
    /// </summary>
    public interface ICardProfileRelationDecoration
    {
        /// <summary>
        /// Gets whether the property relates to many card profiles.
        /// </summary>
        bool IsAManyRelationship { get; }
    }
}
