/*
 * Adds a settable SyncVersion and a source date, kept apart from the read-only Version it
 * inherits.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using System;

    public interface IDbVersion : IDatastoreEntity
    {
        long SyncVersion { get; set; }

        DateTime SourceDate { get; set; }
    }
}
