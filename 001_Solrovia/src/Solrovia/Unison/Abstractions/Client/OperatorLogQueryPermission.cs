namespace Solrovia.Unison.Abstractions.Client
{
	/// <summary>
	/// Numbers the operator log query permissions with the same values as MethodLogQueryPermission:
	/// EditFilter is 20 and EditButDontSaveSearchIn is 22.
	/// </summary>
	public enum OperatorLogQueryPermission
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
		ShowIntervalDays = 14,
		EditIntervalDays = 15,

		// Standard / non-restricted Edit behaviour
		EditButDontSaveIntervalDays = 16,
		EditButDontSaveIntervalType = 17,
		EditButDontSaveFromDate = 18,
		EditButDontSaveUntilDate = 19,
		EditFilter = 20,
		EditButDontSaveFilter = 21,
		EditButDontSaveSearchIn = 22
	}
}
