/*
 * Numbers two log permissions: printing log items and viewing orphaned transactions.
 */
namespace Solrovia.Unison.Abstractions.Client
{
	public enum LogPermission
	{
		PrintLogItems = 0,
		ViewOrphanedTransaction = 1
	}
}
