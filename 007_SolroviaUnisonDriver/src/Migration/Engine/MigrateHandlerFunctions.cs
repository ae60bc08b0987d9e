/*
 * Holds three settable delegates for a driver migration: a profile access handler, a migration
 * handler, and a pre-install check that returns a bool.
 */
using System;

namespace Solrovia.Unison.Driver.Migration.Engine
{
    /// <summary>
    /// Container for migration handler functions
    /// </summary>
    class MigrateHandlerFunctions : IMigrateHandlerFunctions
    {
        public Action<IProfileAccessMigrationContext> MigrateProfileAccess { get; set; }   
        public Action<IDriverMigrationContext> Migrate { get; set; }
        public Func<IDriverMigrationContext, bool> PreInstall { get; set; }
    }
}
