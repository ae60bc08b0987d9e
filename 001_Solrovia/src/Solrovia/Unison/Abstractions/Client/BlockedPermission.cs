/*
 * Numbers the two Blocked permissions, filter and status button connection, as 0 and 1.
 */
namespace Solrovia.Unison.Abstractions.Client
{
    public enum BlockedPermission
    {
        EnableFilter = 0,
        EnableConnectToStatusButton = 1,
    }
}
