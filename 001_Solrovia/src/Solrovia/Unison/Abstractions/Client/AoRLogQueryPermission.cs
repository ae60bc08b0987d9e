/*
 * Numbers the AoR log query permissions.
 */
namespace Solrovia.Unison.Abstractions.Client
{
	public enum AoRLogQueryPermission
	{
		EditPrintLogItems = 0,
		UpdateList = 1,
		ShowName = 2,
		EditName = 3,
		ShowFromDate = 4,
		EditFromDate = 5,
		ShowUntilDate = 6,
		EditUntilDate = 7,
		ShowIntervalType = 8,
		EditIntervalType = 9,
		ShowSearchIn = 10,
		EditSearchIn = 11,
		ShowFilter = 12,
		ShowPrintLogItems = 13,
		/// <summary>
		/// ShowListAsLog and EditListAsLog take 14 and 15. Interval days therefore move to 16 and
		/// 17, and every later member is two above its counterpart in AccessLogQueryPermission.
		/// </summary>
		ShowListAsLog = 14,
		EditListAsLog = 15,
		ShowIntervalDays = 16,
		EditIntervalDays = 17,

		// Standard / non-restricted Edit behaviour
		EditButDontSaveIntervalDays = 18,
		EditButDontSaveIntervalType = 19,
		EditButDontSaveFromDate = 20,
		EditButDontSaveUntilDate = 21,
		EditButDontSaveSearchIn = 22,
		EditFilter = 23,
		EditButDontSaveFilter = 24
	}
}
