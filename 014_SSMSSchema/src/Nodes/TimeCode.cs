namespace SSMS.Schema.Nodes
{
    /// <inheritdoc />
    public class TimeCode : SsmsNode
    {
        /// <inheritdoc />
        public override SSMNodeType NodeType => SSMNodeType.SCHEDULED_COMMAND_DEVICE;
    }
}
