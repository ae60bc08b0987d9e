/*
 * Numbers operator group types: normal 0, super users 1, coordination 2.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum OperatorGroupType
    {
        Normal = 0,
        SuperUsers = 1,
        Coordination = 2
    }
}
