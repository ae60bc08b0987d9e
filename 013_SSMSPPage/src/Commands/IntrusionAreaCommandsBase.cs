using SSMS.Schema.Commands;

namespace SSMS.PPage.Commands;

/// <summary>
/// Commands for Intrusion Areas
/// </summary>
public class IntrusionAreaCommandsBase : SSMSCommandPPage<IntrusionAreaCommands>
{
}
