/*
 * Numbers Show/Edit permissions for a card profile's name and profile data, 0 to 3.
 */
namespace Solrovia.Unison.Abstractions.Client
{
	public enum CardProfilePermission
	{
		// Edit Transactions Permissions
		ShowName = 0,
		EditName = 1,
		ShowCardProfileData = 2,
		EditCardProfileData = 3
	}
}
