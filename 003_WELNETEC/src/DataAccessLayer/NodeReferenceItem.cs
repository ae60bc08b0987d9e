/*
 * Pairs a node reference with an entity of any type.
 */
namespace WELNETEC.DataAccessLayer
{
    public class NodeReferenceItem<TEntity>
    {
        public NodeReference Reference { get; set; }
        public TEntity Entity { get; set; }
    }
}
