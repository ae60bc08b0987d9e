using System;

namespace Solrovia.Unison.Driver.Migration
{
    /// <summary>
    /// Delegate methods to handle migrations of data made through the builder
    /// </summary>
    public interface IMigrateHandlerFunctions
    {
        /// <summary>
        /// Implementation code for the migration pre-install callback funciton support
        /// </summary>
        Func<IDriverMigrationContext, bool> PreInstall { get; set; }

        /// <summary>
        /// Implementation code for the migration procedural funciton support
        /// </summary>
        Action<IDriverMigrationContext> Migrate { get; set; }

        /// <summary>
        /// Implemention code to migrate driver profile permissions
        /// </summary>
        Action<IProfileAccessMigrationContext> MigrateProfileAccess { get; set; }
    }
}
