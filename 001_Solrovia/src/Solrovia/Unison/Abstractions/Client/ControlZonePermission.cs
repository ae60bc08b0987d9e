/*
 * Numbers the two control zone features a permission can enable, 0 and 1.
 */
namespace Solrovia.Unison.Abstractions.Client
{
    public enum ControlZonePermission
    {
        EnableFilterButtons = 0,
        EnableConnectToStatusButton = 1,
    }
}
