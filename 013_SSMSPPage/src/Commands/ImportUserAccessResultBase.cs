using SSMS.Schema.Commands;

namespace SSMS.PPage.Commands;

/// <summary>
/// Results of the import user access command.
/// </summary>
public class ImportUserAccessResultBase : Solrovia.Unison.Client.PropertyPage.CommandResultPPage<ImportUserAccess>
{
}
