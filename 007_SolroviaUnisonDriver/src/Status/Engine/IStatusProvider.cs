/*
 * Per-node status store keyed by node primary key and the PropertyInfo of the status member. It
 * defines or undefines a node's statuses, optionally recursively, and reads, sets or toggles an
 * event status. It also hides or unhides one status. Set and toggle take a message, a cookie and
 * an event time and return an Event.
 */
using System;
using System.Reflection;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Driver.Status.Engine
{
    internal interface IStatusProvider
    {
        void UndefineStatuses(int nodePk);
        void DefineStatuses(int nodePk, bool recursive);

        #region Event Status
        int GetEventStatus(int nodePk, PropertyInfo nodeStatusPropertyInfo);
        Event SetEventStatus(int nodePk, PropertyInfo nodeStatusPropertyInfo, int status, string message, string cookie, DateTime eventTime);
        Event ToggleEventStatus(int nodePk, PropertyInfo nodeStatusPropertyInfo, string message, string cookie, DateTime eventTime);

        /// <summary>
        /// The Try forms return a bool and hand the Event or the value back through an out
        /// parameter.
        /// </summary>
        bool TrySetEventStatus(int nodePk, PropertyInfo nodeStatusPropertyInfo, int status, string message, string cookie, DateTime eventTime, out Event statusEvent);
        bool TryGetEventStatus(int nodePk, PropertyInfo nodeStatusPropertyInfo, out int value);
        bool TryToggleEventStatus(int nodePk, PropertyInfo nodeStatusPropertyInfo, string message, string cookie, DateTime eventTime, out Event statusEvent);
        #endregion Event Status

        #region Node Status
        void HideStatus(int nodePk, PropertyInfo nodeStatusPropertyInfo);
        void UnhideStatus(int nodePk, PropertyInfo nodeStatusPropertyInfo);

        #endregion Node Status
    }
}
