/*
 * Wraps a generic int change as an access control change: EntityPk is another name for the stored
 * change data, and ChangeType translates between the driver's change kinds and the access control
 * ones.
 */
using Solrovia.Unison.Driver.Core;

namespace Solrovia.Unison.Driver.AccessControl
{
    /// <summary>
    /// Documented in Solrovia.Unison.Driver.AccessControl.dll
    /// </summary>
    public class AccessControlChange : Change<int>
    {
        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public AccessControlEntityType EntityType { get; set; }

        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public int EntityPk { get => ChangeData; set => ChangeData = value; }

        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public AccessControlChangeType ChangeType
        {
            // Added and Updated read as Added and Modified; Deleted and any other driver value
            // both read as Removed.
            get =>
                base.ChangeType switch
                {
                    Driver.ChangeType.Added => AccessControlChangeType.Added,
                    Driver.ChangeType.Updated => AccessControlChangeType.Modified,
                    Driver.ChangeType.Deleted => AccessControlChangeType.Removed,
                    _ => AccessControlChangeType.Removed
                };

            // An unlisted value is stored as the default driver change type rather than throwing.
            set => base.ChangeType = value switch
            {
                AccessControlChangeType.Added => Driver.ChangeType.Added,
                AccessControlChangeType.Modified => Driver.ChangeType.Updated,
                AccessControlChangeType.Removed => Driver.ChangeType.Deleted,
                _ => default(Driver.ChangeType)
            };
        }
    }
}
