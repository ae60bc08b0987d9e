/*
 * Numbers client role permissions 0 to 6 as Show/Edit pairs for name, settings and applying a
 * workspace, followed by ShowWorkSpace.
 */
namespace Solrovia.Unison.Abstractions.Client
{
    public enum ClientRolePermission
    {
        ShowName = 0,
        EditName = 1,
        ShowSettings = 2,
        EditSettings = 3,
        ShowApplyWorkspace = 4,
        EditApplyWorkspace = 5,
        ShowWorkSpace = 6,
    }
}
