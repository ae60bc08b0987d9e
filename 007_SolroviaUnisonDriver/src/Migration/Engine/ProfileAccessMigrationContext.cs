using System.Collections.Generic;

namespace Solrovia.Unison.Driver.Migration.Engine
{
    /// <summary>
    /// Profile access migration context, for passage into the migration handler
    /// </summary>
    class ProfileAccessMigrationContext : IProfileAccessMigrationContext
    {
        /// <summary>
        /// Handed to the profile access hook, which uses Modifier to act on the loaded rows.
        /// </summary>
        public DriverTypeRow DriverTypeRow { get; set; }
        public IEnumerable<ProfileAccessRow> ProfileAccess { get; set; }
        public ProfileAccessModifier Modifier { get; set;  }
    }
}
