/*
 * Adds a read-only deletion flag, Version and CreateVersion to the primary key. The log interfaces
 * skip this level and declare their own Version.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface IDatastoreEntity : IDatabaseEntity
    {
        bool IsDeleted { get; }

        long Version { get; }

        long CreateVersion { get; }
    }
}
