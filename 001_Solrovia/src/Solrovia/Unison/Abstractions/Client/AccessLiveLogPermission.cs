/*
 * Names the two access live log permissions, 0 and 1.
 */
namespace Solrovia.Unison.Abstractions.Client
{
	public enum AccessLiveLogPermission
	{
		// Edit Transactions Permissions
		ClearHistory = 0,
		ShowHideUserDetails = 1
	}
}
