namespace Solrovia.Unison.Driver.Node
{
    /// <summary>
    /// Read only descriptive details of a node
    /// </summary>
    public interface IUnisonNodeDetail
    {
        /// <summary>
        /// Key of the device the node represents.
        /// </summary>
        int DeviceFk { get; }
        /// <summary>
        /// Read-only view; IEditableUnisonNodeDetail adds setters for these fields.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Short customer label for the node.
        /// </summary>
        string Label { get; }
        /// <summary>
        /// Full-length human-readable description.
        /// </summary>
        string Description { get; }
        /// <summary>
        /// Designer group the node is placed in.
        /// </summary>
        string DesignerGroup { get; }
        /// <summary>
        /// Flag value; test it bitwise because several flags can be combined.
        /// </summary>
        UnisonNodeInstanceFlags NodeFlags { get; }
    }
}
