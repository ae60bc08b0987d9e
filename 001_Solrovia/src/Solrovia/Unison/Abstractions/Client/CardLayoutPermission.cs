/*
 * Numbers Show/Edit permissions for a card layout's name and card designer, 0 to 3.
 */
namespace Solrovia.Unison.Abstractions.Client
{
	public enum CardLayoutPermission
	{
		// Edit Transactions Permissions
		ShowName = 0,
		EditName = 1,
		ShowCardDesigner = 2,
		EditCardDesigner = 3
	}
}
