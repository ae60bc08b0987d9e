namespace SSMS.Schema.Nodes
{
    /// <inheritdoc />
    public class Camera : SsmsNode
    {
        /// <inheritdoc />
        public override SSMNodeType NodeType => SSMNodeType.CAMERA_DV_DEVICE;
    }
}
