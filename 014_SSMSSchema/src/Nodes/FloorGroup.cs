namespace SSMS.Schema.Nodes
{
    /// <inheritdoc />
    public class FloorGroup : SsmsNode
    {
        /// <inheritdoc />
        public override SSMNodeType NodeType => SSMNodeType.FLOOR_GROUP_DEVICE;
    }
}
