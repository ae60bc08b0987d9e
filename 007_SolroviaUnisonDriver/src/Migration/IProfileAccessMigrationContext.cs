using System.Collections.Generic;

namespace Solrovia.Unison.Driver.Migration
{
    /// <summary>
    /// Context provided to ProfileAccessMigration handler functions
    /// Provides an API allowing the author to modify the driver profile
    /// permissions.
    /// </summary>
    public interface IProfileAccessMigrationContext
    {
        /// <summary>
        /// Information about the driver type that can be used to build more specific migrations
        /// </summary>
        DriverTypeRow DriverTypeRow { get; }
        /// <summary>
        /// Enumeration of current rows that can be used to determine current state of the installed profile
        /// </summary>
        IEnumerable<ProfileAccessRow> ProfileAccess { get; }
        /// <summary>
        /// Modifier object used to accumulate adds/changes and removes into a modification
        /// object that's persisted to the data store eventually
        /// </summary>
        ProfileAccessModifier Modifier { get; }
    }
}
