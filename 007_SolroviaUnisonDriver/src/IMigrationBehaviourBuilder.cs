using System;

namespace Solrovia.Unison.Driver
{
    /// <summary>
    /// Interface specifically for configuration of migrations
    /// All migration code created for a given version of database will only be run when that version or a higher version is installed.
    /// </summary>
    public interface IMigrationBehaviourBuilder
    {        
        /// <summary>
        /// Called once to let the driver register its migration handlers on the supplied writer.
        /// </summary>
        void Build(IMigrationBehaviourWriter writer);
    }

    /// <summary>
    /// Receives migration registrations; keep runtime handlers out of migration code.
    /// </summary>
    public interface IMigrationBehaviourWriter
    {
        /// <summary>
        /// This is the main method to post migration code.  It is run when the migration is handled by the driver.  this results in methods being called on all drivers for a driver as well as all devices of any driver types as required, the post install flag is cleared if successful
        /// DO NOT USE Handlers for migration, IF high volumes of devices exist this could result in database saturation.  Handlers should be used for dynamic runtime only.
        /// </summary>
        /// <param name="handler"></param>
        void MigrationHandler(Action<Migration.IMigrateHandlerFunctions> handler);
    }
}
