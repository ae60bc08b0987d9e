/*
 * Looks up the alarm type whose ReservedID equals the given GlobalAlarmType's integer value,
 * returning the first match or null when none exists.
 */
using System.Linq;
using System.Linq.Expressions;
using Solrovia.Unison.Abstractions;
using Solrovia.Unison.Abstractions.Interfaces;
using Solrovia.Unison.Abstractions.Enums;

namespace WELNETEC.DataAccessLayer
{
    public static class AlarmTypeTableExtensions
    {
        public static AlarmType GetGlobalAlarmType(this DatastoreTable<AlarmType> pTable, GlobalAlarmType eType)
        {
            return pTable.Where(at => at.ReservedID == (int)eType).FirstOrDefault();
        }
    }
}
