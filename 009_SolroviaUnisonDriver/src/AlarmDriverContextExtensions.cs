using Solrovia.Unison.Driver.Alarms;

// ReSharper disable once CheckNamespace
namespace Solrovia.Unison.Driver
{
    /// <summary>
    /// Specific extentions for accessing alarms from the driver context
    /// </summary>
    public static class AlarmDriverContextExtensions
    {
        /// <summary>
        /// Obtain a object that allows access to alarms
        /// </summary>
        /// <param name="context">The driver context</param>
        /// <returns>An alarm provider</returns>
        public static IAlarmProvider Alarms(this IDriverContext context)
        {
            // AlarmManager is registered as a single instance, so every driver gets the same
            // provider.
            return context.Container.Resolve<IAlarmProvider>();
        }
    }
}
