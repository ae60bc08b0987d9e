/*
 * Gives drivers schedule and calendar lookups by forwarding each call to one ScheduleManager. The
 * class keeps no state besides that reference, so results, nulls and exceptions come straight from
 * the manager.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using Solrovia.Unison.Common;
using Solrovia.Unison.Driver.Schedules.Manager;

namespace Solrovia.Unison.Driver.Schedules
{
    internal class DriverContextSchedules : IScheduleProvider, ICalendarProvider
    {
        /// <summary>
        /// ModuleLoader registers ScheduleManager as a single instance but not this class, so each
        /// resolve may give a new wrapper, yet all of them share one manager and its loaded data.
        /// </summary>
        private readonly ScheduleManager _scheduleManager;

        public DriverContextSchedules(ScheduleManager scheduleManager)
        {
            _scheduleManager = scheduleManager;
        }

        public int? GetSchedulePk(PropertyInfo propertyInfo, int nodePk) => _scheduleManager.GetSchedulePk(propertyInfo, nodePk);

        public int? GetSchedulePk<T>(Expression<Func<T, object>> prop, int nodePk) => _scheduleManager.GetSchedulePk(prop, nodePk);

        public Schedule Get<T>(Expression<Func<T, object>> prop, int nodePk) => _scheduleManager.LoadSchedule(prop, nodePk);

        public Schedule Get(PropertyInfo propertyInfo, int nodePk) => _scheduleManager.LoadSchedule(propertyInfo, nodePk);

        public Schedule Get(int? schedulePk) => _scheduleManager.LoadSchedule(schedulePk);

        /// <summary>
        /// Returns the manager's AlwaysSchedule property as it is, with no lookup by node or key.
        /// </summary>
        public Schedule GetAlwaysSchedule() => _scheduleManager.AlwaysSchedule;

        public IEnumerable<Schedule> GetAccessSchedules() => _scheduleManager.LoadAccessSchedules();

        public IEnumerable<Schedule> GetConfigSchedules() => _scheduleManager.LoadConfigSchedules();

        /// <summary>
        /// Combining the two schedules is left entirely to the manager; this only passes both
        /// through in the given order.
        /// </summary>
        public Schedule Merge(Schedule schedule1, Schedule schedule2) => _scheduleManager.Merge(schedule1, schedule2);

        /// <summary>
        /// Gets the active calendar. Can be null.
        /// </summary>
        /// <returns></returns>
        public Calendar GetActive() => _scheduleManager.Active;
    }
}
