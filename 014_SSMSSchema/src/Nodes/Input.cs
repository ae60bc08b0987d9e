/*
 * A monitor-point node with nothing beyond its fixed NodeType.
 */
namespace SSMS.Schema.Nodes
{
    public class Input  : SsmsNode
    {
        /// <inheritdoc />
        public override SSMNodeType NodeType => SSMNodeType.MONITORPOINT_DEVICE;
    }
}
