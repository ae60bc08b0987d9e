namespace Solrovia.Unison.Abstractions.Client;

/// <summary>
/// Permission indexes for alarm notes.
/// </summary>
public enum AlarmNotePermission
{
	// Edit Transactions Permissions
	ViewNote = 0,
	AddNote = 1, // When in nodePermission. view/edit PPage & Group & min role must be given in GuiRoleIntervalRestrictedView table
	// Default allow Only add, but first note only for own alarms
}
