/*
 * Relation of a node with a global type enum, a settings string and an integer local type.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using Solrovia.Unison.Abstractions.Enums;

    public interface INodeRelation : IDatastoreEntity
    {
        RelationGlobalType GlobalType { get; set; }

        string Settings { get; set; }

        int LocalType { get; set; }
    }
}
