/*
 * Declares a database entity with a subscriber's last ping time, last version, host and app names,
 * plus a read-only version.
 */
using System;

namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface ISubscriber_State : IDatabaseEntity
    {
        DateTime LastPing { get; set; }
        long LastVersion { get; set; }
        string HostName { get; set; }
        string AppName { get; set; }
        long Version { get; }
    }
}
