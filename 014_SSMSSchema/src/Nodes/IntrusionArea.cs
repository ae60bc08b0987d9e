namespace SSMS.Schema.Nodes
{
    /// <inheritdoc />
    public class IntrusionArea : SsmsNode
    {
        /// <inheritdoc />
        public override SSMNodeType NodeType => SSMNodeType.INTRUSION_AREA;
    }
}
