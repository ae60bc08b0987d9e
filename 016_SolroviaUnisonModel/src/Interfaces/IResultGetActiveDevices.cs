/*
 * Result row of three nullable int keys, for device type, device and root node; any of them may be
 * null.
 */
namespace Solrovia.Unison.Model.Interfaces
{
    public interface IResultGetActiveDevices
    {
        int? DeviceTypePk { get; set; }
        int? DevicePk { get; set; }
        int? RootNodePk { get; set; }
    }
}
