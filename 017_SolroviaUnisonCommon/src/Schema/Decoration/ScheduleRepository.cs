/*
 * Keeps schedule details in a list that can be searched by type name or by schedule type id. A
 * name lookup creates and stores a missing entry, and an id lookup returns the first matching name
 * or null when none matches.
 */
using System.Collections.Generic;
using System.Linq;

namespace Solrovia.Unison.Common.Schema.Decoration
{
    public class ScheduleRepository
    {
        private List<ScheduleDetail> _details = new List<ScheduleDetail>();

        public ScheduleDetail GetOrDefault(string typeName)
        {
            var detail = _details.FirstOrDefault(d => d.ScheduleTypeName == typeName);
                if (detail == null)
                {
                detail = new ScheduleDetail(typeName);
                _details.Add(detail);
            }

            return detail;
        }

        public string DefineScheduleTypeName(int scheduleTypeId)
        {
            return _details
                .Where(d => d.ScheduleTypeId == scheduleTypeId)
                .Select(d => d.ScheduleTypeName)
                .FirstOrDefault();
        }

        public List<ScheduleDetail> GetSchedules()
        {
            // Returns the live list rather than a copy, so changes made through it are seen by
            // later lookups.
            return _details;
        }
    }
}
