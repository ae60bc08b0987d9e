/*
 * Numbers operator log actions from Create 0 to PermissionDenied 11 without gaps.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum LogOperatorAction
    {
        Create = 0,
        Update = 1,
        Delete = 2,
        Misc = 3,
        Dependency = 4,
        Begin = 5,
        End = 6,
        Login = 7,
        Logout = 8,
        Unlock = 9,
        Lock = 10,
        PermissionDenied = 11,
    }
}
