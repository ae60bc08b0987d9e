/*
 * Mapped definition whose ids are shorts, written and parsed as invariant-culture strings. Each
 * new id is allocated one above the last existing allocation.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Solrovia.Unison.Driver.IdResolvers.Definition;

namespace Solrovia.Unison.Driver.IdResolvers
{
    public class MappedShortResolver : IMappedResolverDefinition
    {
        public bool IsEmptyId(object id)
        {
            return id == null || (short) id < 1;
        }

        public string Serialize(object id)
        {
            return id == null ? "0" : ((short) id).ToString(CultureInfo.InvariantCulture);
        }

        public object Deserialize(string objectStr)
        {
            // Unparseable or out-of-range text yields 0, which IsEmptyId then reports as empty.
            return short.TryParse(objectStr, out var ret) ? ret : (short) 0;
        }

        public object AllocateNew(int pk, object lastId, IEnumerable<object> allocations)
        {
            var alreadyAllocated = allocations.Select(o => (short) o).ToList();

            if (!alreadyAllocated.Any())
            {
                return (short) 1; // very first allocation, start at 1
            }

            // This takes the last element, not the largest, so it relies on allocations arriving
            // in ascending order: for example, [1, 2, 5] gives 6.
            var newScheduleId = alreadyAllocated.Last();
            newScheduleId++;

            // A last value of 32766 produces 32767, which fails this check and throws, so 32766 is
            // the highest id ever returned.
            if (newScheduleId < short.MaxValue)
            {
                return newScheduleId;
            }

            throw new Exception("Out of Schedule ID values");
        }
    }
}
