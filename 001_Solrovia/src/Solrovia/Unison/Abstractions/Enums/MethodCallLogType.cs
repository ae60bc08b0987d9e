/*
 * Numbers method call log types from None 0 to AutoAction 5.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum MethodCallLogType
    {
        None         = 0,
        Command      = 1,
        ManualAction = 2,
        QuickCommand = 3,
        KeyShortcut = 4,
        AutoAction = 5
    }
}
