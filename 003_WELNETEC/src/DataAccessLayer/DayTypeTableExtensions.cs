using System;
using System.Collections.Generic;
using System.Linq;

namespace WELNETEC.DataAccessLayer
{
	public static class DayTypeTableExtensions
	{
		/// <summary>
		/// A special day on this date and calendar takes priority; otherwise the weekday's first
		/// live day type is used, or null if none.
		/// </summary>
		public static DayType GetDayTypeFor(this DatastoreTable<DayType> pTable, DateTime dtDateTime, Calendar pCalendar)
		{
			var pSpecialDay = pTable.Context.SpecialDays.GetSpecialDay(dtDateTime, pCalendar);
			if (pSpecialDay != null)
			{
				return pSpecialDay.DayType;
			}

			// WeekDayID is compared to DayOfWeek as an int, so Sunday is 0 and Saturday is 6.
			return pTable.Where(dt => dt.WeekDayID == (int)dtDateTime.DayOfWeek && !dt.IsDeleted).FirstOrDefault();
		}

		public static IEnumerable<DayType> GetDayTypesFor(this DatastoreTable<DayType> pTable, DateTime dtDateTime, Calendar pCalendar)
		{
			var pSpecialDays = pTable.Context.SpecialDays.Where(day => !day.IsDeleted && day.NextDate == dtDateTime && (day.Calendar == pCalendar || day.Calendar == null));
			// Note : We also need to get the 'default' daytype for the day of the week.
			// This for definition for.......
			//      pCalendar == null && pSpecialDay.Any() = n (where n is some constant integer)
			//      pCalendar <> null && pSpecialDay.Any() = n + 1 (where n is same as above)
			// The reason for this is that 2 users may both be triggering an output to print at exactly the same 
			// time; one on a calendar, the other not.
			// IF the special day list does NOT contain the default day type, then there is a scenario where nothing
			// is printed.

			var pDefaultDayTypes = pTable.Where(dt => !dt.IsDeleted && dt.WeekDayID == (int)dtDateTime.DayOfWeek);

			// Special-day types are made distinct, but the weekday defaults are always appended,
			// so a type may appear twice when it is both.
			if (pSpecialDays.Any())
			{
				var pDayTypes = pSpecialDays.Select(day => day.DayType).Distinct().ToList();
				pDayTypes.AddRange(pDefaultDayTypes);
				return pDayTypes;
			}

			return pDefaultDayTypes.ToList();
		}

        public static DayType GetDayType(this DatastoreTable<DayType> dayTypes, DayOfWeek eWeekDay)
        {
            return dayTypes.FirstOrDefault(dayType => dayType.WeekDayID == (int)eWeekDay && !dayType.IsDeleted);
        }

        public static DayType GetDayType(this DatastoreTable<DayType> dayTypes, int weekDay)
        {
            return dayTypes.FirstOrDefault(dayType => dayType.WeekDayID == weekDay && !dayType.IsDeleted);
        }

        public static DayType GetDayType(this DatastoreTable<DayType> dayTypes, int weekDay, string designerGroup)
        {
            return dayTypes.FirstOrDefault(dayType => dayType.WeekDayID == weekDay && !dayType.IsDeleted && dayType.DesignerGroup == designerGroup);
        }
    }
}
