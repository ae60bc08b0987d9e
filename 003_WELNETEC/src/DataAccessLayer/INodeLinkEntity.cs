/*
 * An entity linked to exactly one Node through a non-nullable foreign key.
 */
using Solrovia.Unison.Support;

namespace WELNETEC.DataAccessLayer
{
    public interface INodeLinkEntity
    {
        Node Node { get; set; }
        int Node_fk { get; set; }
    }
}
