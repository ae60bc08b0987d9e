/*
 * Holds the single overview live log permission, ClearHistory, with the value 0.
 */
namespace Solrovia.Unison.Abstractions.Client
{
	public enum OverviewLiveLogPermission
	{
		ClearHistory = 0,
	}
}
