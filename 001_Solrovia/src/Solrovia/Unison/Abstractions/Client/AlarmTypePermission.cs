/*
 * Numbers the alarm type editor permissions as 15 Show/Edit pairs from 0 to 29. Every Show value
 * is even and its Edit value is the next number, e.g. ShowPriority 8 and EditPriority 9.
 */
namespace Solrovia.Unison.Abstractions.Client
{
	public enum AlarmTypePermission
	{
		// Edit Transactions Permissions
		ShowName = 0,
		EditName = 1,
		ShowDesc = 2,
		EditDesc = 3,
		ShowAlarmQueue = 4,
		EditAlarmQueue = 5,
		ShowTestAlarmQueue = 6,
		EditTestAlarmQueue = 7,
		ShowPriority = 8,
		EditPriority = 9,
		ShowGraphicColor = 10,
		EditGraphicColor = 11,
		ShowEnabled = 12,
		EditEnabled = 13,
		ShowRecycleMode = 14,
		EditRecycleMode = 15,
		ShowAutoAck = 16,
		EditAutoAck = 17,
		ShowAutoReset = 18,
		EditAutoReset = 19,
		ShowAutoClose = 20,
		EditAutoClose = 21,
		ShowLimit = 22,
		EditLimit = 23,
		ShowAutoShowGraphics = 24,
		EditAutoShowGraphics = 25,
		ShowActions = 26,
		EditActions = 27,
		ShowInstruction = 28,
		EditInstruction = 29,
	}
}
