namespace Solrovia.Unison.Common.Schema
{
    /// <summary>
    /// Interface CardProfileRelationDecoration: a property that relates to card profiles.
    /// </summary>
    public interface ICardProfileRelationDecoration : IPropertyDecoration
    {
    }
}
