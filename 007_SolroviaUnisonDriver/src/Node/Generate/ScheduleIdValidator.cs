/*
 * Maps a schedule node's primary key to the schedule type name that the driver schema defines. It
 * looks up the node's type id in the database once per key, then answers later requests for that
 * key from an in-memory cache held by this instance.
 */
using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.Node.Generate
{
    internal class ScheduleIdValidator
    {
        private readonly IUnisonDataContextFactory _unisonDataContextFactory;
        private readonly DriverSchema _schema;

        /// <summary>
        /// Keyed by Node.Pk, string in the value is the scheduleType.
        /// </summary>
        private readonly Dictionary<int, string> _cache = new Dictionary<int, string>();

        public ScheduleIdValidator(IUnisonDataContextFactory unisonDataContextFactory, DriverSchema schema)
        {
            _unisonDataContextFactory = unisonDataContextFactory;
            _schema = schema;
        }

        /// <summary>
        /// A null key returns null without touching the database or the cache.
        /// </summary>
        public string GetScheduleTypeName(int? schedulePk)
        {
            if (!schedulePk.HasValue)
                return null;

            if (!_cache.ContainsKey(schedulePk.Value))
            {
                var scheduleSubTypeId = 0;
                var scheduleNotFriendlyType = string.Empty;
                using (var ctx = _unisonDataContextFactory.NewContext())
                {
                    // When no node has this key, FirstOrDefault yields 0, and the name the schema
                    // gives for 0 is cached like any other.
                    scheduleSubTypeId = ctx.Nodes.Where(n => n.Pk == schedulePk)
                        .Select(n => n.NodeType.NodeTypeId)
                        .FirstOrDefault();
                    scheduleNotFriendlyType = _schema.ScheduleRepository.DefineScheduleTypeName(scheduleSubTypeId);
                }

                _cache.Add(schedulePk.Value, scheduleNotFriendlyType);
            }
            
            return _cache[schedulePk.Value];

        }
    }
}
