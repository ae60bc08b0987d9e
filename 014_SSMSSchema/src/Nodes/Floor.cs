/*
 * A floor node whose only addition to SsmsNode is an elevator reader id.
 */
namespace SSMS.Schema.Nodes
{
    /// <inheritdoc />
    public class Floor : SsmsNode
    {
        /// <inheritdoc />
        public override SSMNodeType NodeType => SSMNodeType.FLOOR_DEVICE;

        public int ElevatorReaderId { get; set; }
    }
}
