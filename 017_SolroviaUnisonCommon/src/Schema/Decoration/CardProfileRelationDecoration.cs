/*
 * Holds one settable flag, IsAManyRelationship, for a card profile relation decoration.
 */
namespace Solrovia.Unison.Common.Schema.Decoration
{
    internal class CardProfileRelationDecoration : ICardProfileRelationDecoration, IPropertyDecoration
    {
        public bool IsAManyRelationship { get; set; }
    }
}
