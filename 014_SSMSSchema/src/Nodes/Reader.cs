namespace SSMS.Schema.Nodes
{
    /// <inheritdoc />
    public class Reader : SsmsNode
    {
        /// <inheritdoc />
        public override SSMNodeType NodeType => SSMNodeType.READER_DEVICE;
    }
}
