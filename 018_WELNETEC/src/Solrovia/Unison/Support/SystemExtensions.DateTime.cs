/*
 * Extension helpers for DateTime and DateTimeOffset. They pick the earlier or later of two values,
 * replace the zero-tick default with a boundary or the current time, and map DateTime's extremes
 * onto SqlDateTime's range.
 */
using System;

namespace Solrovia.Unison.Support
{
	public static class SystemExtensions
	{
		public static DateTimeOffset MinOf(this DateTimeOffset dateTimeOffset, DateTimeOffset other)
		{
			// On a tie the receiver is returned. The same holds for every MinOf and MaxOf
			// overload.
			return (dateTimeOffset <= other) ? dateTimeOffset : other;
		}

		public static DateTimeOffset MaxOf(this DateTimeOffset dateTimeOffset, DateTimeOffset other)
		{
			return (dateTimeOffset >= other) ? dateTimeOffset : other;
		}

		public static DateTime MinOf(this DateTime dateTime, DateTime other)
		{
			return (dateTime <= other) ? dateTime : other;
		}

		public static DateTime MaxOf(this DateTime dateTime, DateTime other)
		{
			return (dateTime >= other) ? dateTime : other;
		}

		public static DateTime MinIfDefault(this DateTime dateTime)
		{
			return ((dateTime == default(DateTime)) ? DateTime.MinValue : dateTime);
		}

		public static DateTime MaxIfDefault(this DateTime dateTime)
		{
			// Lets an unset end value act as "no upper limit".
			return ((dateTime == default(DateTime)) ? DateTime.MaxValue : dateTime);
		}

		public static DateTime NowIfDefault(this DateTime dateTime)
		{
			// DateTime.Now is local time. UtcNowIfDefault below is the UTC counterpart.
			return ((dateTime == default(DateTime)) ? DateTime.Now : dateTime);
		}

		public static DateTime UtcNowIfDefault(this DateTime dateTime)
		{
			return ((dateTime == default(DateTime)) ? DateTime.UtcNow : dateTime);
		}

		public static DateTime AsSqlDateTime(this DateTime dateTime)
		{
			// Only exact MinValue and MaxValue are mapped. Any other value outside SqlDateTime's
			// range is returned unchanged.
			if (dateTime == DateTime.MinValue)
			{
				return System.Data.SqlTypes.SqlDateTime.MinValue.Value;
			}

			if (dateTime == DateTime.MaxValue)
			{
				return System.Data.SqlTypes.SqlDateTime.MaxValue.Value;
			}

			return dateTime;
		}
	}
}
