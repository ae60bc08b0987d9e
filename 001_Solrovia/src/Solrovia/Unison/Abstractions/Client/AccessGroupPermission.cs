/*
 * Numbers the access group permissions. Each Edit value is its Show value plus one.
 */
namespace Solrovia.Unison.Abstractions.Client
{
	public enum AccessGroupPermission
	{
		// Edit Transactions Permissions
		ShowName = 0,
		EditName = 1,
		ShowAccess = 2,
		EditAccess = 3,
		DeleteAccess = 4,
		CreateAccess = 5,
		ShowDesc = 6,
		EditDesc = 7,
	}
}
