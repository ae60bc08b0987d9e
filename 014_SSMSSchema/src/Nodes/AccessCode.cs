namespace SSMS.Schema.Nodes
{
    /// <inheritdoc />
    public class AccessCode : SsmsNode
    {
        /// <inheritdoc />
        public override SSMNodeType NodeType => SSMNodeType.ACCESS_CODE_DEVICE;
    }
}
