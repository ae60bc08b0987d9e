/*
 * Numbers time intervals: None 0, fixed and calendar spans 1 to 11, and Live 12.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum IntervalType
    {
        None = 0,
        Last5Minutes = 1,
        Last15Minutes = 2,
        Last30Minutes = 3,
        Last60Minutes = 4,
        Last6Hours = 5,
        Last12Hours = 6,
        Last24Hours = 7,
        Today = 8,
        Yesterday = 9,
        LastWeek = 10,
        LastMonth = 11,
        Live = 12,
    }
}
