/*
 * Holds the version name used to track disarm changes.
 */
namespace Solrovia.Unison.Driver.Status
{
    internal static class Constants
    {
        internal static readonly string DisarmVersionName = "DisarmChangeHandler";
    }
}
