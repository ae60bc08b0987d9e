/*
 * Method rule of a node type: a required comparator and an integer constant.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using Solrovia.Unison.Abstractions.Enums;

    public interface INodeTypeMethod : IDatastoreEntity
    {
        TermComparator Comparator { get; set; }

        int Constant { get; set; }
    }
}
