namespace SSMS.Schema.Nodes
{
    /// <inheritdoc />
    public class Device : SsmsNode
    {
        /// <inheritdoc />
        public override SSMNodeType NodeType => SSMNodeType.NODE_DEVICE;
    }
}
