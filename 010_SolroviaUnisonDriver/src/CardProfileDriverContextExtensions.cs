using Autofac;
using Solrovia.Unison.Driver.Core.Version;

namespace Solrovia.Unison.Driver
{
    public static class CardProfileDriverContextExtensions
    {
        /// <summary>
        /// Get the card profile handler on the other node to process if needed
        /// </summary>
        public static void UnsynchronizeCardProfiles(this IDriverContext context, INodeIdentifier target)
        {
            // The key must match the one used in GetOrCreate by CardProfileManager, or the reset
            // targets a different version record.
            context.Container.Resolve<IVersionProviderService>().Unsynchronize(target.Pk, "CardProfileChangeHandler");
        }
    }
}
