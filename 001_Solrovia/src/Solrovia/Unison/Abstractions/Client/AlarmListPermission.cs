/*
 * Numbers alarm list features that can be enabled; 6 has no member, so 7 follows 5.
 */
namespace Solrovia.Unison.Abstractions.Client
{
	public enum AlarmListPermission
	{
		EnableFilterButtons = 0,
		EnableAlarmQueueFilter = 1,
		EnableConnectToAlarmQueue = 2,
		EnableConnectToAlarmButtons = 3,
		EnableAlarmSorting = 4,
		EnableColumnChooser = 5,
		EnableAlarmOwnerFilter = 7,
		ShowConfigFilterButtons = 8,
		EnableColumnSorting = 9
	}
}
