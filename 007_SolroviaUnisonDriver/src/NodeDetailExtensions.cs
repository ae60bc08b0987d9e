/*
 * Copies the stored columns of a node row into a UnisonNode<object> that has no configuration,
 * exposed only as its detail interface.
 */
namespace Solrovia.Unison.Driver.Node
{
    /// <summary>
    /// Reads the detail fields of a node row.
    /// </summary>
    internal static class NodeDetailExtensions
    {
        public static IUnisonNodeDetail ExtractNodeDetails(this Model.Entities.Node node)
        {
            // Parent is not set and PropertyData is null, so the result carries only the row's
            // details, flags, tree path and versions.
            return new UnisonNode<object>(null)
            {
                Pk = node.Pk,
                DeviceFk = node.DeviceFk,
                Name = node.Name,
                Label = node.Label,
                Description = node.Description,
                DesignerGroup = node.DesignerGroup,
                NodeFlags = (UnisonNodeInstanceFlags)node.NodeFlags,
                Enabled = node.Enabled,
                IsDeleted = node.IsDeleted,
                TreePath = node.TreePath,
                Version = node.Version,
                CreateVersion = node.CreateVersion
            };
        }
    }
}
