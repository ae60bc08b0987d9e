/*
 * Calendar helpers for special days: finding the entry that applies to a date and calendar, and
 * expanding a recurring entry into its dates within a range. Monthly and yearly recurrence step by
 * whole months or years. Easter, midsummer and All Saints recurrence keep a fixed day offset from
 * an anchor date that moves each year. The anchors come from EasterSunday, MidsummerDay and
 * AllSaintsDay, and GetSpecialDayDates walks backward, then forward, from NextDate through the
 * private step functions.
 */
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Abstractions.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WELNETEC.DataAccessLayer
{
    public static class SpecialDayTableExtensions
    {
        /// <summary>
        /// NextDate must match exactly, time of day included, and entries for the given calendar or
        /// with no calendar both qualify. The lowest Priority value wins, and null comes back when
        /// nothing matches.
        /// </summary>
        public static SpecialDay GetSpecialDay(this DatastoreTable<SpecialDay> pTable, DateTime dtDateTime, Calendar pCalendar)
        {
            return pTable.Where(sd => !sd.IsDeleted && sd.NextDate == dtDateTime && (sd.Calendar == pCalendar || sd.Calendar == null)).OrderBy(sd => sd.Priority).FirstOrDefault();
        }

        /// <summary>
        /// Advances one period from dtPreviousDate; Never and any other unlisted type throw
        /// NotImplementedException.
        /// </summary>
        public static DateTime GetNextSpecialDayDate(this DatastoreTable<SpecialDay> pTable, SpecialDayRecurringType eRecurringType, DateTime dtPreviousDate)
        {
            switch (eRecurringType)
            {
                case SpecialDayRecurringType.Monthly:
                    // AddMonths clamps to the month's last day, so 31 January gives 28 or 29
                    // February.
                    return dtPreviousDate.AddMonths(1);

                case SpecialDayRecurringType.Yearly:
                    return dtPreviousDate.AddYears(1);

                case SpecialDayRecurringType.Easter:
                    return GetNextEaster(dtPreviousDate);

                case SpecialDayRecurringType.MidSummer:
                    return GetNextMidsummer(dtPreviousDate);

                case SpecialDayRecurringType.AllSaints:
                    return GetNextAllSaint(dtPreviousDate);

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// For anchored types only; each call moves one year and keeps the day offset, so repeated
        /// calls chain from the previous result.
        /// </summary>
        private static DateTime GetNextDate(this DatastoreTable<SpecialDay> specialDays, SpecialDayRecurringType recurringType, DateTime date)
        {
            switch (recurringType)
            {
                case SpecialDayRecurringType.Easter:
                    return GetNextEaster(date);

                case SpecialDayRecurringType.MidSummer:
                    return GetNextMidsummer(date);

                case SpecialDayRecurringType.AllSaints:
                    return GetNextAllSaint(date);

                default:
                    throw new NotImplementedException();
            }
        }

        private static DateTime GetPreviousDate(this DatastoreTable<SpecialDay> specialDays, SpecialDayRecurringType recurringType, DateTime date)
        {
            switch (recurringType)
            {
                case SpecialDayRecurringType.Easter:
                    return GetPrevEaster(date);

                case SpecialDayRecurringType.MidSummer:
                    return GetPrevMidsummer(date);

                case SpecialDayRecurringType.AllSaints:
                    return GetPrevAllSaint(date);

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Steps count from a fixed base date rather than chaining, so clamping does not build up:
        /// from 31 January, step 2 gives 31 March, while two chained AddMonths(1) calls would give
        /// 28 or 29 March.
        /// </summary>
        private static DateTime GetNextDate(this DatastoreTable<SpecialDay> specialDays, SpecialDayRecurringType recurringType, DateTime date, int step)
        {
            switch (recurringType)
            {
                case SpecialDayRecurringType.Monthly:
                    return date.AddMonths(step);

                case SpecialDayRecurringType.Yearly:
                    return date.AddYears(step);

                default:
                    throw new NotImplementedException();
            }
        }

        private static DateTime GetNextAllSaint(DateTime dtPreviousDate)
        {
            // The anchor is at midnight and only whole days are added to it, so the result is at
            // midnight and any time of day on the input is dropped.
            var iDifinitionDiffDDays = dtPreviousDate.Subtract(AllSaintsDay(dtPreviousDate)).Days;

            return AllSaintsDay(dtPreviousDate.AddYears(1)).AddDays(iDifinitionDiffDDays);
        }

        private static DateTime GetPrevAllSaint(DateTime dtLastDate)
        {
            var iDifinitionDiffDDays = dtLastDate.Subtract(AllSaintsDay(dtLastDate)).Days;

            return AllSaintsDay(dtLastDate.AddYears(-1)).AddDays(iDifinitionDiffDDays);
        }

        private static DateTime GetNextMidsummer(DateTime dtPreviousDate)
        {
            // E.g. Friday 21 June 2024 is one day before that year's anchor, Saturday 22 June, so
            // the next date is 20 June 2025, one day before Saturday 21 June 2025.
            var iDifinitionDiffDDays = dtPreviousDate.Subtract(MidsummerDay(dtPreviousDate)).Days;

            return MidsummerDay(dtPreviousDate.AddYears(1)).AddDays(iDifinitionDiffDDays);
        }

        private static DateTime GetPrevMidsummer(DateTime dtLastDate)
        {
            var iDifinitionDiffDDays = dtLastDate.Subtract(MidsummerDay(dtLastDate)).Days;

            return MidsummerDay(dtLastDate.AddYears(-1)).AddDays(iDifinitionDiffDDays);
        }

        private static DateTime GetNextEaster(DateTime dtPreviousDate)
        {
            var iDifinitionDiffDDays = dtPreviousDate.Subtract(EasterSunday(dtPreviousDate)).Days;

            return EasterSunday(dtPreviousDate.AddYears(1)).AddDays(iDifinitionDiffDDays);
        }

        private static DateTime GetPrevEaster(DateTime dtLastDate)
        {
            var iDifinitionDiffDDays = dtLastDate.Subtract(EasterSunday(dtLastDate)).Days;

            return EasterSunday(dtLastDate.AddYears(-1)).AddDays(iDifinitionDiffDDays);
        }

        /// <summary>
        /// First Saturday on or after 31 October, so always between 31 October and 6 November; only
        /// the year of dtYear is used.
        /// </summary>
        public static DateTime AllSaintsDay(DateTime dtYear)
        {
            var dtDate = new DateTime(dtYear.Year, 10, 31);

            while (dtDate.DayOfWeek != DayOfWeek.Saturday)
                dtDate = dtDate.AddDays(+1);

            return dtDate;
        }

        public static DateTime MidsummerDay(DateTime dtYear)
        {
            // First Saturday on or after 20 June, so always 20 to 26 June; e.g. 20 June 2024 is a
            // Thursday, giving 22 June 2024.
            var dtDate = new DateTime(dtYear.Year, 6, 20);

            while (dtDate.DayOfWeek != DayOfWeek.Saturday)
                dtDate = dtDate.AddDays(+1);

            return dtDate;
        }

        /// <summary>
        /// Gregorian computus for Easter Sunday; for 2024, iNumber1 is 10, iNumber2 and iNumber3
        /// are 4 and iNumber4 is 31, giving 31 March.
        /// </summary>
        public static DateTime EasterSunday(DateTime dtYear)
        {
            var iYear = dtYear.Year;

            var iNumber1 = iYear % 19;

            var iFour = iYear / 100;

            var iNumber2 = (iFour - (iFour / 4) - ((8 * iFour + 13) / 25) + 19 * iNumber1 + 15) % 30;

            var iNumber3 = iNumber2 - (iNumber2 / 28) * (1 - (iNumber2 / 28) * (29 / (iNumber2 + 1)) * ((21 - iNumber1) / 11));

            var iNumber4 = iNumber3 - ((iYear + (iYear / 4) + iNumber3 + 2 - iFour + (iFour / 4)) % 7) + 28;

            var iMonth = 3;

            // iNumber4 counts days from 1 March, so a value past 31 rolls into April; for 2025 it
            // is 51, which becomes 20 April.
            if (iNumber4 > 31)
            {
                iMonth++;

                iNumber4 -= 31;
            }

            return new DateTime(iYear, iMonth, iNumber4);
        }

        /// <summary>
        /// A lazy iterator, so nothing runs until the result is enumerated. The output comes in
        /// this order: NextDate, then earlier dates descending, then later dates ascending. Callers
        /// needing sorted dates must sort.
        /// </summary>
        public static IEnumerable<DateTime> GetSpecialDayDates(this DatastoreTable<SpecialDay> specialDays, SpecialDay specialDay, DateTime startDate, DateTime endDate)
        {
            // Strict bounds compared with time of day, unlike the loops below. Those compare dates
            // inclusively and never yield NextDate itself, since each starts one step away.
            if ((specialDay.NextDate > startDate) && (specialDay.NextDate < endDate))
            {
                yield return specialDay.NextDate;
            }

            // A non-recurring day contributes at most NextDate.
            if (specialDay.Recurring == SpecialDayRecurringType.Never)
            {
                yield break;
            }

            if ((specialDay.Recurring == SpecialDayRecurringType.Monthly)
                || (specialDay.Recurring == SpecialDayRecurringType.Yearly))
            
            {
                // Example: monthly, NextDate 15 March 2024, range 1 January to 31 May 2024. The
                // output is 15 March, 15 February, 15 January, 15 April and 15 May; 15 December
                // and 15 June are computed but filtered out.
                var step = 0;
                var currentDate = specialDay.NextDate.Date;
                
                // Each pass computes a date before checking the loop condition again, so the last
                // one can fall before startDate; both bounds filter what is yielded.
                while (currentDate > startDate.Date)
                {
                    currentDate = specialDays.GetNextDate(specialDay.Recurring, specialDay.NextDate, --step);
                    if (currentDate.Date <= endDate.Date && currentDate.Date >= startDate.Date)
                    {
                        yield return currentDate;
                    }
                }

                step = 0;
                currentDate = specialDay.NextDate.Date;
                while (currentDate < endDate.Date)
                {
                    currentDate = specialDays.GetNextDate(specialDay.Recurring, specialDay.NextDate, ++step);
                    if (currentDate.Date >= startDate.Date && currentDate.Date <= endDate.Date)
                    {
                        yield return currentDate;
                    }
                }
            }
            else
            {
                // Anchored types chain from the last computed date, because each year's offset is
                // measured from that year's anchor. Recurring values other than Easter, MidSummer
                // and AllSaints throw NotImplementedException once a loop body runs.
                var currentDate = specialDay.NextDate;

                // Skipped when NextDate falls on or before startDate, so then no earlier dates are
                // produced.
                while (currentDate.Date > startDate.Date)
                {
                    currentDate = specialDays.GetPreviousDate(specialDay.Recurring, currentDate);
                    if (currentDate.Date <= endDate.Date && currentDate.Date >= startDate.Date)
                    {
                        yield return currentDate;
                    }
                }

                currentDate = specialDay.NextDate;
                while (currentDate.Date < endDate.Date)
                {
                    currentDate = specialDays.GetNextDate(specialDay.Recurring, currentDate);
                    if (currentDate.Date >= startDate.Date && currentDate.Date <= endDate.Date)
                    {
                        yield return currentDate;
                    }
                }
            }

        }
    }
}
