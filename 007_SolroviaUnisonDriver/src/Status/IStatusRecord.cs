/*
 * Read-only view of a status record that gives its node and status by key and name, plus the node
 * label.
 */
namespace Solrovia.Unison.Driver.Status
{
    public interface IStatusRecord
    {
        int NodePk { get; }
        string NodeName { get; }
        int StatusPk { get; }
        string StatusName { get; }
        string NodeLabel { get; }
    }
}
