/*
 * Numbers how a special day recurs: never, monthly, yearly, or on three named days.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum SpecialDayRecurringType
    {
        Never = 0,
        Monthly = 1,
        Yearly = 2,
        Easter = 3,
        AllSaints = 4,
        MidSummer = 5
    }
}
