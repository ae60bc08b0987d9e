/*
 * Declares a named special day with a recurrence type, the next date it falls on, and an integer
 * priority.
 */
using Solrovia.Unison.Abstractions.Enums;
using System;

namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface ISpecialDay : INamedEntity
    {
        SpecialDayRecurringType Recurring { get; set; }
        DateTime NextDate { get; set; }
        int Priority { get; set; }
    }
}
