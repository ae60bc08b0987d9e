/*
 * Read-only pairing of a table name with a long version; each subscription callback receives two
 * of them.
 */
using System;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface ITableVersionInfo
    {
        String TableName { get; }
        long Version { get; }
    }
}
