/*
 * Numbers the two VMS panel permissions, selecting clients (0) and monitors (1).
 */
namespace Solrovia.Unison.Abstractions.Client
{
    public enum VmsPanelPermissions
    {
        SelectClients = 0,
        SelectMonitors = 1
    }
}
