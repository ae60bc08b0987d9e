/*
 * Numbers a database change: none, insert, update or delete.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum DatabaseAction
    {
        None   = 0,
        Insert = 1,
        Update = 2,
        Delete = 3
    }
}
