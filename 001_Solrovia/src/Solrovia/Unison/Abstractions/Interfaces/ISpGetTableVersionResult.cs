/*
 * Declares a read-only result row pairing a table name with its version number.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface ISpGetTableVersionResult
    {
        string TableName { get; }
        long TableVersion { get; }
    }
}
