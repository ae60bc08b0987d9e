/*
 * Binds one node's key, name and label to a shared status provider, so callers can read, write,
 * toggle, hide, unhide and define that node's statuses without passing the node each time. Each
 * generic overload turns its property-selector expression into a PropertyInfo with FindProperty
 * and forwards to the matching PropertyInfo overload. Omitted arguments are filled with
 * DateTime.UtcNow and an empty message and cookie. Writes come back as a RecordedStatus that pairs
 * the node's identity with the affected event's key and name, or as null when the provider returns
 * no event.
 */
using Solrovia.Unison.Common;
using Solrovia.Unison.Driver.Node;
using Solrovia.Unison.Driver.Status.Engine;
using Solrovia.Unison.Model.Entities;
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Solrovia.Unison.Driver.Status
{
    internal class NodeStatusAdapter : IStatusWriter, IStatusReader, IStatusVisibilityModifier, IStatusDefiner
    {
        /// <summary>
        /// All state is readonly and fixed at construction; the name and label are used only to
        /// build returned records.
        /// </summary>
        readonly IStatusProvider _statusProvider;
        readonly int _nodePk;
        readonly string _nodeName;
        readonly string _nodeLabel;

        internal NodeStatusAdapter(int nodePk, string nodeName, string nodeLabel, IStatusProvider statusProvider)
        {
            _statusProvider = statusProvider;
            _nodePk = nodePk;
            _nodeName = nodeName;
            _nodeLabel = nodeLabel;
        }

        /// <summary>
        /// Returns the provider's stored integer for the status the expression selects, with no
        /// conversion.
        /// </summary>
        public int Get<T>(Expression<Func<T, int>> targetStatus)
        {
            var prop = targetStatus.FindProperty();
            return _statusProvider.GetEventStatus(_nodePk, prop);
        }

        /// <summary>
        /// Any value above zero reads as true, so 2 gives true while 0 or a negative value gives
        /// false.
        /// </summary>
        public bool Get<T>(Expression<Func<T, bool>> targetStatus)
        {
            var prop = targetStatus.FindProperty();
            return _statusProvider.GetEventStatus(_nodePk, prop) > 0;
        }

        public IStatusRecord Set<T>(Expression<Func<T, int>> targetStatus, int statusValue)
        {
            // The short overloads chain to the five-argument form, so every write carries an event
            // time, message and cookie even when the caller supplies none.
            return Set(targetStatus, statusValue, DateTime.UtcNow, string.Empty, string.Empty);
        }

        public IStatusRecord Set<T>(Expression<Func<T, int>> targetStatus, int statusValue, string statusMessage)
        {
            return Set(targetStatus, statusValue, DateTime.UtcNow, statusMessage, string.Empty);
        }

        public IStatusRecord Set<T>(Expression<Func<T, int>> targetStatus, int statusValue, DateTime eventTime)
        {
            return Set(targetStatus, statusValue, eventTime, string.Empty, string.Empty);
        }

        public IStatusRecord Set<T>(Expression<Func<T, int>> targetStatus, int statusValue, DateTime eventTime, string statusMessage, string cookie)
        {
            // The expression is never compiled or run; only the property it names is used to find
            // the status.
            var prop = targetStatus.FindProperty();
            return Set(prop, statusValue, eventTime, statusMessage, cookie);
        }

        public IStatusRecord Set<T>(Expression<Func<T, bool>> targetStatus, bool statusValue)
        {
            return Set(targetStatus, statusValue, DateTime.UtcNow, string.Empty, string.Empty);
        }

        public IStatusRecord Set<T>(Expression<Func<T, bool>> targetStatus, bool statusValue, string statusMessage)
        {
            return Set(targetStatus, statusValue, DateTime.UtcNow, statusMessage, string.Empty);
        }

        public IStatusRecord Set<T>(Expression<Func<T, bool>> targetStatus, bool statusValue, DateTime eventTime)
        {
            return Set(targetStatus, statusValue, eventTime, string.Empty, string.Empty);
        }

        public IStatusRecord Set<T>(Expression<Func<T, bool>> targetStatus, bool statusValue, DateTime eventTime, string statusMessage, string cookie)
        {
            var prop = targetStatus.FindProperty();
            return Set(prop, statusValue, eventTime, statusMessage, cookie);
        }

        public IStatusRecord Toggle<T>(Expression<Func<T, bool>> targetStatus)
        {
            return Toggle(targetStatus, DateTime.UtcNow, string.Empty, string.Empty);
        }

        public IStatusRecord Toggle<T>(Expression<Func<T, bool>> targetStatus, string statusMessage)
        {
            return Toggle(targetStatus, DateTime.UtcNow, statusMessage, string.Empty);
        }

        public IStatusRecord Toggle<T>(Expression<Func<T, bool>> targetStatus, DateTime eventTime)
        {
            return Toggle(targetStatus, eventTime, string.Empty, string.Empty);
        }

        public IStatusRecord Toggle<T>(Expression<Func<T, bool>> targetStatus, DateTime eventTime, string statusMessage, string cookie)
        {
            var prop = targetStatus.FindProperty();
            return Toggle(prop, eventTime, statusMessage, cookie);
        }

        public IStatusRecord Set(PropertyInfo targetStatus, int statusValue, DateTime eventTime, string statusMessage, string cookie)
        {
	        Event status = _statusProvider.SetEventStatus(_nodePk, targetStatus, statusValue, statusMessage, cookie, eventTime);
            return BuildResultRecord(status);
        }

        public IStatusRecord Set(PropertyInfo targetStatus, bool statusValue, DateTime eventTime, string statusMessage, string cookie)
        {
	        // Boolean writes are stored as integers: true becomes 1 and false becomes 0, which the
	        // bool Get reads back as true and false.
	        Event status = _statusProvider.SetEventStatus(_nodePk, targetStatus, statusValue ? 1 : 0, statusMessage, cookie, eventTime);
            return BuildResultRecord(status);
        }

        public IStatusRecord Toggle(PropertyInfo targetStatus, DateTime eventTime, string statusMessage, string cookie)
        {
	        // The provider works out the new value; this adapter only forwards the node key and
	        // call details.
	        Event status = _statusProvider.ToggleEventStatus(_nodePk, targetStatus, statusMessage, cookie, eventTime);
            return BuildResultRecord(status);
        }

        /// <summary>
        /// Removes all the calculated statuses from the node.
        /// </summary>
        public void UndefineAll()
        {
            _statusProvider.UndefineStatuses(_nodePk);
        }

        /// <summary>
        /// Creates all the calculated statuses for the node.
        /// </summary>
        public void DefineAll(bool recursive = true)
        {
            _statusProvider.DefineStatuses(_nodePk, recursive);
        }

        /// <summary>
        /// Int and bool selectors resolve to the same PropertyInfo call, so visibility does not
        /// depend on the status's value type.
        /// </summary>
        public void Hide<T>(Expression<Func<T, int>> targetStatus)
        {
            var prop = targetStatus.FindProperty();
            Hide(prop);
        }

        public void Hide<T>(Expression<Func<T, bool>> targetStatus)
        {
            var prop = targetStatus.FindProperty();
            Hide(prop);
        }

        public void Unhide<T>(Expression<Func<T, int>> targetStatus)
        {
            var prop = targetStatus.FindProperty();
            Unhide(prop);
        }

        public void Unhide<T>(Expression<Func<T, bool>> targetStatus)
        {
            var prop = targetStatus.FindProperty();
            Unhide(prop);
        }

        public void Hide(PropertyInfo targetStatus)
        {
            _statusProvider.HideStatus(_nodePk, targetStatus);
        }

        public void Unhide(PropertyInfo targetStatus)
        {
            _statusProvider.UnhideStatus(_nodePk, targetStatus);
        }

        /// <summary>
        /// A null event means nothing was recorded, and the caller receives null instead of a
        /// record.
        /// </summary>
        private IStatusRecord BuildResultRecord(Event status)
        {
            if (status is null)
            {
                return default(IStatusRecord);
            }
            else
            {
                return new RecordedStatus(_nodePk, _nodeName, _nodeLabel, status.Pk, status.Name);
            }
        }
    }
}
