using SSMS.Schema.Commands;

namespace SSMS.PPage.Commands;

/// <summary>
/// Commands for Input.
/// </summary>
public class InputCommandsBase : SSMSCommandPPage<InputCommands>
{
}
