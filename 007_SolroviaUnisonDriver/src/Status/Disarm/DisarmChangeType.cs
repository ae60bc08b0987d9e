/*
 * Names the three kinds of disarm change: removed, added and modified.
 */
namespace Solrovia.Unison.Driver.Status.Disarm
{
    public enum DisarmChangeType
    {
        Removed,
        Added,
        Modified
    }
}
