/*
 * Gives a driver context short calls that resolve the access control services from its container,
 * plus one that marks a node's access control as no longer in sync. Lifetimes follow the
 * ModuleLoader registrations: the context factory is shared, while the logger, presence logger,
 * user data provider and inquiry come back as new objects on each call.
 */
using Solrovia.Unison.Driver.Core.Version;

namespace Solrovia.Unison.Driver
{
    /// <summary>
    /// Documented in Solrovia.Unison.Driver.AccessControl.dll
    /// </summary>
    public static class DriverContextExtensions
    {
        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public static AccessControl.IAccessControlContextFactory AccessControlContextFactory(this IDriverContext context)
        {
            // Resolves the single shared factory registered by ModuleLoader.
            return context.Container.Resolve<AccessControl.IAccessControlContextFactory>();
        }

        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public static AccessControl.IAccessLogger AccessLogger(this IDriverContext context)
        {
            // Each call returns a new logger under the default lifetime.
            return context.Container.Resolve<AccessControl.IAccessLogger>();
        }
        
        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public static AccessControl.Presence.IPresenceZoneLogger PresenceZoneLogger(this IDriverContext context)
        {
            // A new presence zone logger is built per call, like the access logger.
            return context.Container.Resolve<AccessControl.Presence.IPresenceZoneLogger>();
        }

        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public static AccessControl.IUserDataProvider UserDataProvider(this IDriverContext context)
        {
            // A new user data provider is built per call.
            return context.Container.Resolve<AccessControl.IUserDataProvider>();
        }
        
        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public static void UnsynchronizeAccessControl(this IDriverContext context, INodeIdentifier target)
        {
            // Only the target's Pk is used; the fixed name AccessControlChangeHandler selects
            // which of that node's versioned states the version provider marks as unsynchronised.
            context.Container.Resolve<IVersionProviderService>().Unsynchronize(target.Pk, "AccessControlChangeHandler");
        }

        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public static AccessControl.IAccessControlInquiry AccessControlInquiry(this IDriverContext context)
        {
            // A new inquiry object is returned on each call, as registered in ModuleLoader.
            return context.Container.Resolve<AccessControl.IAccessControlInquiry>();
        }
    }
}
