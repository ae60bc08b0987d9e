/*
 * Numbers, from 0 to 7, the columns used to format alarms by priority: the priority value, symbol,
 * colors and font.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum AlarmFormatColumnsByPriority
    {
        PriorityValue = 0,
        PrefixSymbol = 1,
        SymbolColor = 2,
        TextColor = 3,
        BGColor = 4,
        HighlightColor = 5,

        FontName = 6,

        FontStyle = 7
    }
}
