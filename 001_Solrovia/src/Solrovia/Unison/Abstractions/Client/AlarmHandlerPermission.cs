namespace Solrovia.Unison.Abstractions.Client;

/// <summary>
/// Permission indexes for alarm handling; an item is enabled only when visible and enabled.
/// </summary>
public enum AlarmHandlerPermission
{
	// Edit Transactions Permissions
	// enabled = itempermission.visible AND *itempermission.enabled
	ShowAlarms = 0,
	Acknowledge = 1,
	Reset = 2,
	Close = 3,
	AcknowledgeAll = 4,
	ResetAll = 5,
	CloseAll = 6,
	PrintAlarms = 7,
	DeAcknowledge = 8,              // Since v7.3
	TakeOver = 9,                   // Since v7.3
}
