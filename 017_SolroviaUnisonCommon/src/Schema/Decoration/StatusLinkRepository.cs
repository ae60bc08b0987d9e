/*
 * Keeps the status links of node types, one for each pairing of an exact node type with an
 * equivalent status property. It enumerates them in the order they were added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Solrovia.Unison.Abstractions.Enums;

namespace Solrovia.Unison.Common.Schema.Decoration
{
    public class StatusLinkRepository : IEnumerable<StatusLink>
    {
        private readonly List<StatusLink> _statusLinks = new List<StatusLink>();

        /// <summary>
        /// The alarm type is applied only when a new link is created. An existing link keeps its
        /// current Alarm, so a caller must set it on the returned link to change it.
        /// </summary>
        public StatusLink GetOrDefault(Type nodeType, PropertyInfo statusProperty, GlobalAlarmType? alarmType = null)
        {
            var map = _statusLinks.FirstOrDefault(s =>
                s.NodeType == nodeType && PropertyHelper.IsEquivalent(s.StatusPropertyInfo, statusProperty));
            if (map == null)
            {
                map = new StatusLink
                {
                    NodeType = nodeType,
                    StatusPropertyInfo = statusProperty,
                    Alarm = alarmType,
                };
                _statusLinks.Add(map);
            }
            
            return map;
        }

        public void Remove(Type nodeType, PropertyInfo statusProperty)
        {
            // Removes every link that matches the pair; when nothing matches, the list is
            // unchanged.
            _statusLinks.RemoveAll(s => s.NodeType == nodeType && PropertyHelper.IsEquivalent(s.StatusPropertyInfo, statusProperty));
        }

        public IEnumerator<StatusLink> GetEnumerator()
        {
            return _statusLinks.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _statusLinks.GetEnumerator();
        }
    }
}
