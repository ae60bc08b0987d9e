namespace SSMS.Schema.Nodes
{
    /// <inheritdoc />
    public class ReaderGroup : SsmsNode
    {
        /// <inheritdoc />
        public override SSMNodeType NodeType => SSMNodeType.READER_GROUP_DEVICE;
    }
}
