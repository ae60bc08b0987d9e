/*
 * Numbers operator types from 1 to 4; 0 has no member, so default(OperatorType) matches none of
 * them.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum OperatorType
    {
        Normal = 1,
        SuperUser = 2,
        Driver = 3,
        System = 4,
    }
}
