/*
 * Numbers Show/Edit permissions for a report's name, type and designer, 0 to 5.
 */
namespace Solrovia.Unison.Abstractions.Client
{
	public enum ReportPermission
	{
		// Edit Transactions Permissions
		ShowName = 0,
		EditName = 1,
		ShowType = 2,
		EditType = 3,
		ShowReportDesigner = 4,
		EditReportDesigner = 5
	}
}
