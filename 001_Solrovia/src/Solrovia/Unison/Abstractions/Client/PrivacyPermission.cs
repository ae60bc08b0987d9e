/*
 * Numbers privacy task permissions in the range 90 to 99. None of them is 0, so
 * default(PrivacyPermission) names no member.
 */
namespace Solrovia.Unison.Abstractions.Client
{
	public enum PrivacyPermission
	{
		// Tasks
		ManualDeletionPrint = 90,
		AutoDeletionShow = 91,
		AutoDeletionEdit = 92,
		ShowLogCleanup = 93,
		EditLogCleanup = 94,
		BulkEditLogCleanup = 95,
		ShowTransactionLog = 96,
		EditTransactionLog = 97,

		ManualDeletionShowResidual=98,
		ManualDeletionDeleteResidual=99
	}
}
