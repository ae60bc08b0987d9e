/*
 * Points from a node to a row in any table, named by ReferenceTable with its key in ReferencePK,
 * plus settings and a local type.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface INodeReference : IDatastoreEntity
    {
        string ReferenceTable { get; set; }

        int ReferencePK { get; set; }

        string Settings { get; set; }

        int LocalType { get; set; }
    }
}
