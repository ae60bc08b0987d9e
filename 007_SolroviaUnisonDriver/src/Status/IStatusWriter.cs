using System;
using System.Linq.Expressions;
using System.Reflection;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Driver.Status
{
    /// <summary>
    /// Writes statuses for one node. Every Set and Toggle returns the status record created by that
    /// write. Int and bool statuses each have overloads that add an event time, a message, or both
    /// with a cookie. Where the cookie is omitted it defaults to an empty string. Overloads without
    /// an event time are documented as using the current time. The PropertyInfo overloads take
    /// every argument explicitly, for callers that find statuses by reflection rather than by
    /// expression. Toggle is only offered for bool statuses, because it writes the opposite of the
    /// current value.
    /// </summary>
    public interface IStatusWriter
    {
        #region Set
        /// <summary>
        /// Set a status on the targeted node
        /// </summary>
        /// <typeparam name="T">A Node configuration type</typeparam>
        /// <param name="targetStatus">An expression that selects the event status member to be set on the node</param>
        /// <param name="statusValue">The value to assign to the status</param>
        /// <returns>Returns the status record created as a result of this operation</returns>
        /// <example>var myEvent = gate.Set(x =&gt; x.IsIntruderReady, true);</example>
        IStatusRecord Set<T>(Expression<Func<T, int>> targetStatus, int statusValue);
        /// <summary>
        /// Set a status on the targeted node
        /// </summary>
        /// <typeparam name="T">A Node configuration type</typeparam>
        /// <param name="targetStatus">An expression that selects the event status member to be set on the node</param>
        /// <param name="statusValue">The value to assign to the status</param>
        /// <param name="eventTime">Event Time of this status, Default to now</param>
        /// <returns>Returns the status record created as a result of this operation</returns>
        /// <example>var myEvent = gate.Set(x =&gt; x.IsIntruderReady, true);</example>
        IStatusRecord Set<T>(Expression<Func<T, int>> targetStatus, int statusValue, DateTime eventTime);
        /// <summary>
        /// Set a status on the targeted node
        /// </summary>
        /// <typeparam name="T">A Node configuration type</typeparam>
        /// <param name="targetStatus">An expression that selects the event status member to be set on the node</param>
        /// <param name="statusValue">The value to assign to the status</param>
        /// <param name="statusMessage">The message to be associated with this status</param>
        /// <returns>Returns the status record created as a result of this operation</returns>
        /// <example>var myEvent = gate.Set(x =&gt; x.IsIntruderReady, true, "Intruder ready message");</example>
        IStatusRecord Set<T>(Expression<Func<T, int>> targetStatus, int statusValue, string statusMessage);
        /// <summary>
        /// Set a status on the targeted node
        /// </summary>
        /// <typeparam name="T">A Node configuration type</typeparam>
        /// <param name="targetStatus">An expression that selects the event status member to be set on the node</param>
        /// <param name="statusValue">The value to assign to the status</param>
        /// <param name="eventTime">Event Time of this status, Default to now</param>
        /// <param name="statusMessage">The message to be associated with this status</param>
        /// <param name="cookie">A unique instance of text associated with this node used to uniquely identify a going state such as security session or intrusion number</param>
        /// <returns>Returns the status record created as a result of this operation</returns>
        /// <example>var myEvent = gate.Set(x =&gt; x.IsIntruderReady, true, "Intruder ready message");</example>
        IStatusRecord Set<T>(Expression<Func<T, int>> targetStatus, int statusValue, DateTime eventTime, string statusMessage, string cookie = "");
        /// <summary>
        /// Set a status on the targeted node
        /// </summary>
        /// <typeparam name="T">A Node configuration type</typeparam>
        /// <param name="targetStatus">An expression that selects the event status member to be set on the node</param>
        /// <param name="statusValue">The value to assign to the status</param>
        /// <returns>Returns the status record created as a result of this operation</returns>
        /// <example>var myEvent = gate.Set(x =&gt; x.IsIntruderReady, true);</example>
        IStatusRecord Set<T>(Expression<Func<T, bool>> targetStatus, bool statusValue);
        /// <summary>
        /// Set a status on the targeted node
        /// </summary>
        /// <typeparam name="T">A Node configuration type</typeparam>
        /// <param name="targetStatus">An expression that selects the event status member to be set on the node</param>
        /// <param name="statusValue">The value to assign to the status</param>
        /// <param name="eventTime">Event Time of this status, Default to now</param>
        /// <returns>Returns the status record created as a result of this operation</returns>
        /// <example>var myEvent = gate.Set(x =&gt; x.IsIntruderReady, true);</example>
        IStatusRecord Set<T>(Expression<Func<T, bool>> targetStatus, bool statusValue, DateTime eventTime);
        /// <summary>
        /// Set a status on the targeted node
        /// </summary>
        /// <typeparam name="T">A Node configuration type</typeparam>
        /// <param name="targetStatus">An expression that selects the event status member to be set on the node</param>
        /// <param name="statusValue">The value to assign to the status</param>
        /// <param name="statusMessage">The message to be associated with this status</param>
        /// <returns>Returns the status record created as a result of this operation</returns>
        /// <example>var myEvent = gate.Set(x =&gt; x.IsIntruderReady, true, "Intruder ready message");</example>
        IStatusRecord Set<T>(Expression<Func<T, bool>> targetStatus, bool statusValue, string statusMessage);
        /// <summary>
        /// Set a status on the targeted node
        /// </summary>
        /// <typeparam name="T">A Node configuration type</typeparam>
        /// <param name="targetStatus">An expression that selects the event status member to be set on the node</param>
        /// <param name="statusValue">The value to assign to the status</param>
        /// <param name="eventTime">Event Time of this status, Default to now</param>
        /// <param name="statusMessage">The message to be associated with this status</param>
        /// <param name="cookie">A unique instance of text associated with this node used to uniquely identify a going state such as security session or intrusion number</param>
        /// <returns>Returns the status record created as a result of this operation</returns>
        /// <example>var myEvent = gate.Set(x =&gt; x.IsIntruderReady, true, "Intruder ready message");</example>
        IStatusRecord Set<T>(Expression<Func<T, bool>> targetStatus, bool statusValue, DateTime eventTime, string statusMessage, string cookie = "");

        #endregion Set

        #region Toggle
        /// <summary>
        /// Sets a status on the target to the opposite of its current value
        /// </summary>
        /// <typeparam name="T">A Node configuration type</typeparam>
        /// <param name="targetStatus">An expression that selects the event status member to be set on the node</param>
        /// <returns>Returns the status record created as a result of this operation</returns>
        /// <example>gate.Toggle(x=>x.IsDoorSelected);</example>
        IStatusRecord Toggle<T>(Expression<Func<T, bool>> targetStatus);
        /// <summary>
        /// Sets a status on the target to the opposite of its current value
        /// </summary>
        /// <typeparam name="T">A Node configuration type</typeparam>
        /// <param name="targetStatus">An expression that selects the event status member to be set on the node</param>
        /// <param name="eventTime">Event Time of this status, Default to now</param>
        /// <returns>Returns the status record created as a result of this operation</returns>
        /// <example>gate.Toggle(x=>x.IsDoorSelected);</example>
        IStatusRecord Toggle<T>(Expression<Func<T, bool>> targetStatus, DateTime eventTime);
        /// <summary>
        /// Sets a status on the target to the opposite of its current value
        /// </summary>
        /// <typeparam name="T">A Node configuration type</typeparam>
        /// <param name="targetStatus">An expression that selects the event status member to be set on the node</param>
        /// <param name="statusMessage">The message to be associated with this status</param>
        /// <returns>Returns the status record created as a result of this operation</returns>
        /// <example>gate.Toggle(x=>x.IsDoorSelected);</example>
        IStatusRecord Toggle<T>(Expression<Func<T, bool>> targetStatus, string statusMessage);
        /// <summary>
        /// Sets a status on the target to the opposite of its current value
        /// </summary>
        /// <typeparam name="T">A Node configuration type</typeparam>
        /// <param name="targetStatus">An expression that selects the event status member to be set on the node</param>
        /// <param name="eventTime">Event Time of this status, Default to now</param>
        /// <param name="statusMessage">The message to be associated with this status</param>
        /// <param name="cookie">A unique instance of text associated with this node used to uniquely identify a going state such as security session or intrusion number</param>
        /// <returns>Returns the status record created as a result of this operation</returns>
        /// <example>gate.Toggle(x=>x.IsDoorSelected);</example>
        IStatusRecord Toggle<T>(Expression<Func<T, bool>> targetStatus, DateTime eventTime, string statusMessage, string cookie = "");
        #endregion Toggle

        /// <summary>
        /// Sets a value on the target status using reflection info (not expression) with full features (a message, cookie, date time)
        /// </summary>
        /// <param name="targetStatus">The reflection info for the target status</param>
        /// <param name="statusValue">The value to set</param>
        /// <param name="eventTime">The time of the status 'event'</param>
        /// <param name="statusMessage">The descriptive message</param>
        /// <param name="cookie">The optional cookie (status going-state identifier)</param>
        /// <returns>An object that represents the status record (event) created that holds the state taken by the status update</returns>
        IStatusRecord Set(PropertyInfo targetStatus, bool statusValue, DateTime eventTime, string statusMessage, string cookie = "");

        /// <summary>
        /// Sets a value on the target status using reflection info (not expression) with full features (a message, cookie, date time)
        /// </summary>
        /// <param name="targetStatus">The reflection info for the target status</param>
        /// <param name="statusValue">The value to set</param>
        /// <param name="eventTime">The time of the status 'event'</param>
        /// <param name="statusMessage">The descriptive message</param>
        /// <param name="cookie">The optional cookie (status going-state identifier)</param>
        /// <returns>An object that represents the status record (event) created that holds the state taken by the status update</returns>
        IStatusRecord Set(PropertyInfo targetStatus, int statusValue, DateTime eventTime, string statusMessage, string cookie = "");

        /// <summary>
        /// Toggles the opposite of a value on the target status using reflection info (not expression) with full features (a message, cookie, date time)
        /// </summary>
        /// <param name="targetStatus">The reflection info for the target status</param>
        /// <param name="eventTime">The time of the status 'event'</param>
        /// <param name="statusMessage">The descriptive message</param>
        /// <param name="cookie">The optional cookie (status going-state identifier)</param>
        /// <returns>An object that represents the status record (event) created that holds the state taken by the status update</returns>
        IStatusRecord Toggle(PropertyInfo targetStatus, DateTime eventTime, string statusMessage, string cookie = "");
    }
}
