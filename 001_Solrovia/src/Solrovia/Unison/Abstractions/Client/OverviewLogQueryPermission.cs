/*
 * Numbers the overview log query permissions. ShowLogs and EditLogs take 4 and 5, which pushes the
 * date and interval members two above their values in the access query enum.
 */
namespace Solrovia.Unison.Abstractions.Client
{
	public enum OverviewLogQueryPermission
	{
		EditPrintLogItems = 0,
		UpdateList = 1,
		ShowName = 2,
		EditName = 3,
		ShowLogs = 4,
		EditLogs = 5,
		ShowFromDate = 6,
		EditFromDate = 7,
		ShowUntilDate = 8,
		EditUntilDate = 9,
		ShowIntervalType = 10,
		EditIntervalType = 11,
		ShowSearchIn = 12,
		EditSearchIn = 13,
		/// <summary>
		/// ShowPrintLogItems comes before ShowFilter here, the reverse of the other query enums.
		/// </summary>
		ShowPrintLogItems = 14,
		ShowFilter = 15,
		ShowIntervalDays = 16,
		EditIntervalDays = 17,
		/// <summary>
		/// The transaction log Show/Edit pair takes 18 and 19, so the EditButDontSave block starts
		/// at 20 and includes EditButDontSaveLogs at 24.
		/// </summary>
		ShowTransactionLogs = 18,
		EditTransactionLogs = 19,

		// Standard / non-restricted Edit behaviour
		EditButDontSaveIntervalDays = 20,
		EditButDontSaveIntervalType = 21,
		EditButDontSaveFromDate = 22,
		EditButDontSaveUntilDate = 23,
		EditButDontSaveLogs = 24,
		EditFilter = 25,
		EditButDontSaveFilter = 26,
		EditButDontSaveSearchIn = 27
	}
}
