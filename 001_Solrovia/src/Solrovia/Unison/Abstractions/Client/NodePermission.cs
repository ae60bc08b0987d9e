/*
 * Numbers node permissions from 1001, so default(NodePermission), which is 0, names no member.
 * Wherever a field has both, Edit is Show plus one, e.g. ShowTags 1007 and EditTags 1008.
 */
namespace Solrovia.Unison.Abstractions.Client
{
	public enum NodePermission
	{
		ShowName=1001,
		EditName = 1002,
		ShowDesc=1003,
		EditDesc = 1004,
		ShowLabel=1005,
		EditLabel = 1006,
		ShowTags=1007,
		EditTags = 1008,
		ShowEnabled=1009,
		EditEnabled = 1010,
		ShowPPage=1011,
		EditPPage = 1012,
		ShowGroup=1013,
		EditGroup =1014,
		/// <summary>
		/// 1015 and 1016 have no member, so ShowEvents starts at 1017.
		/// </summary>
		ShowEvents=1017,
		EditEvents = 1018,
		ShowActions=1019,
		EditActions = 1020,
		ShowDependencies=1021,
		ShowOperatorAuthorization=1022,
		EditOperatorAuthorization = 1023,
		ShowMethodCalls=1024,
		ShowNodeNotes=1025,
		/// <summary>
		/// The note members have values different from NodeNotePermission, so converting between
		/// the two enums by number yields another member.
		/// </summary>
		CreateNoteSubject=1026,
		RemoveNoteSubject=1027,
		CreateNote=1028,
		EditMyNote=1029,
		RemoveMyNote=1030,
		EditAllNotes=1031,
		RemoveAllNotes=1032,
		EditSubject = 1033,
		CloseSubject = 1034,
		ReOpenSubject = 1035,
		ShowGraphicPrerenderSelection=1036,
		ShowCommandReason=1037,
		ShowAreaOfResponsibilityFilters=1038,
		EditAreaOfResponsibilityFilters=1039,
        ShowInstruction =1040,
        EditInstruction = 1041,
    }
}
