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
            // Any base change type outside the three known ones reads as Removed.
            get =>
                base.ChangeType switch
                {
                    Core.ChangeType.Added => AccessControlChangeType.Added,
                    Core.ChangeType.Modified => AccessControlChangeType.Modified,
                    Core.ChangeType.Removed => AccessControlChangeType.Removed,
                    _ => AccessControlChangeType.Removed
                };

            // An unknown value writes the default base change type, which need not read back as
            // the same value.
            set => base.ChangeType = value switch
            {
                AccessControlChangeType.Added => Core.ChangeType.Added,
                AccessControlChangeType.Modified => Core.ChangeType.Modified,
                AccessControlChangeType.Removed => Core.ChangeType.Removed,
                _ => default(Core.ChangeType)
            };
        }
    }
}
