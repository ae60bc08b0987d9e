using System.Linq;
using Solrovia.Unison.Common;
using Solrovia.Unison.Driver.Schedules;

namespace Solrovia.Unison.Driver
{
    /// <summary>
    /// Contains extension methods off <see cref="IDriverContext"/> relevant to the
    /// schedule extensions.
    /// </summary>
    public static class ScheduleDriverContextExtensions
    {
        /// <summary>
        /// Accessor method to the schedule provider from an <see cref="IDriverContext"/>
        /// instance.
        /// </summary>
        /// <param name="context">Context instance.</param>
        /// <returns>Schedule provider service interface.</returns>
        /// <example>
        /// <code language="cs">
        /// context.Schedules()...;
        /// </code>
        /// </example>
        // ReSharper disable once InconsistentNaming
        public static IScheduleProvider Schedules(this IDriverContext context) => context.Container.Resolve<IScheduleProvider>();

        /// <summary>
        /// Accessor method to the calendar provider from an <see cref="IDriverContext"/>
        /// instance.
        /// </summary>
        /// <param name="context">Context instance.</param>
        /// <returns>Calendar provider service interface.</returns>
        /// <example>
        /// <code language="cs">
        /// context.Calendars()...;
        /// </code>
        /// </example>
        // ReSharper disable once InconsistentNaming
        public static ICalendarProvider Calendars(this IDriverContext context) => context.Container.Resolve<ICalendarProvider>();

        /// <summary>
        /// Forces a resynchronisation of the identified schedule manager
        /// change handler instance, for the node with the specified NodeAddress.
        /// </summary>
        /// <param name="context">Context instance</param>
        /// <param name="target">Target node PK</param>
        /// <example>
        /// <code language="cs">
        /// context.UnsynchronizeSchedules(someNodeAddress);
        /// </code>
        /// </example>
        public static void UnsynchronizeSchedules(this IDriverContext context, INodeIdentifier target)
        {
            // The string must match the name under which the schedule change handler's version is
            // tracked; resetting it makes the next task run treat the node as out of date and push
            // schedules again.
            context.Container.Resolve<Core.Version.IVersionProviderService>()
                   .Unsynchronize(target.Pk, "ScheduleChangeHandler");
        }

        /// <summary>
        /// Forces a resynchronisation of the identified calendar manager
        /// change handler instance, for the node with the specified NodeAddress.
        /// </summary>
        /// <param name="context">Context instance</param>
        /// <param name="target">Target node PK</param>
        /// <example>
        /// <code language="cs">
        /// context.UnsynchronizeCalendars(someNodeAddress);
        /// </code>
        /// </example>
        public static void UnsynchronizeCalendars(this IDriverContext context, INodeIdentifier target)
        {
            // The string must match the name under which the calendar change handler's version is
            // tracked; resetting it forces the calendar to be pushed to the node again.
            context.Container.Resolve<Core.Version.IVersionProviderService>()
                   .Unsynchronize(target.Pk, "CalendarChangeHandler");
        }
    }
}
