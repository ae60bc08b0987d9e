/*
 * Numbers database readiness states; only Ready is 0, the default value.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum DbReadyState
    {
        Ready = 0,
        WaitForSync = 1,
        EmptyDb = 2,
        NotAllocated = 3,
        Maintenance = 4
    }
}
