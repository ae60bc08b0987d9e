using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System;

namespace Solrovia.Unison.Driver.Schedules
{
    /// <summary>
    /// Interface for an API to get schedules associated with various properties 
    /// on a node.
    /// </summary>
    public interface IScheduleProvider
    {
        /// <summary>
        /// Get the primary key of a property's schedule.
        /// </summary>
        /// <param name="propertyInfo">Property info for the property.</param>
        /// <param name="nodePk">Primary key of node property is associated with.</param>
        /// <returns>Primary key of schedule, or null if none are assoicated.</returns>
        int? GetSchedulePk(PropertyInfo propertyInfo, int nodePk);

        /// <summary>
        /// Get the primary key of a property's schedule.
        /// </summary>
        /// <typeparam name="T">Node type of the property.</typeparam>
        /// <param name="prop">Selector to indicate the property.</param>
        /// <param name="nodePk">Primary key of the node the property is associated with.</param>
        /// <returns>Primary key of schedule, or null if none are assoicated.</returns>
        int? GetSchedulePk<T>(Expression<Func<T, object>> prop, int nodePk);

        /// <summary>
        /// Get a schedule associated with a property.
        /// </summary>
        /// <typeparam name="T">Node type of the property.</typeparam>
        /// <param name="prop">Selector to indicate the property.</param>
        /// <param name="nodePk">Primary key of the node the property is associated with.</param>
        /// <returns>Schedule associated with property.</returns>
        Schedule Get<T>(Expression<Func<T, object>> prop, int nodePk);

        /// <summary>
        /// Get a schedule associated with a property.
        /// </summary>
        /// <param name="propertyInfo">Property info for the property.</param>
        /// <param name="nodePk">Primary key of node property is associated with.</param>
        /// <returns>Schedule associated with property.</returns>
        Schedule Get(PropertyInfo propertyInfo, int nodePk);

        /// <summary>
        /// Get a schedule associated with a property.
        /// </summary>
        /// <param name="schedulePk">Primary key of the schedule to retrieve.</param>
        /// <returns>Schedule associated with property.</returns>
        Schedule Get(int? schedulePk);

        /// <summary>
        /// Get the "Always" schedule.
        /// </summary>
        /// <returns>Always schedule.</returns>
        Schedule GetAlwaysSchedule();

        /// <summary>
        /// Gets a enumerable of all of the schedules.
        /// </summary>
        /// <returns>An enumerable of all of the schedules.</returns>
        IEnumerable<Schedule> GetAccessSchedules();

        /// <summary>
        /// Gets a enumerable of all of the schedules.
        /// </summary>
        /// <returns>An enumerable of all of the schedules.</returns>
        IEnumerable<Schedule> GetConfigSchedules();

        /// <summary>
        /// Merge two schedules together.
        /// </summary>
        /// <returns>A new merged schedule that is a copy of schedule1 merged with schedule2</returns>
        Schedule Merge(Schedule schedule1, Schedule schedule2);
    }
}
