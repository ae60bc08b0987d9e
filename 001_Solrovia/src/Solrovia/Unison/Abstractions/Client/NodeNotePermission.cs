/*
 * Numbers node note permissions 0 to 11. The subject and note members reappear in NodePermission
 * with other numbers, e.g. CreateNote is 7 here and 1028 there.
 */
namespace Solrovia.Unison.Abstractions.Client;

public enum NodeNotePermission
{
	ShowInPopup = 0,
	ShowInAlarmDialog = 1,
	CreateNoteSubject = 2,
	RemoveNoteSubject = 3,
	CloseSubject = 4,
	ReOpenSubject = 5,
	EditSubject = 6,
	CreateNote = 7,
	EditMyNote = 8,
	EditAllNotes = 9,
	RemoveMyNote = 10,
	RemoveAllNotes = 11,
}
