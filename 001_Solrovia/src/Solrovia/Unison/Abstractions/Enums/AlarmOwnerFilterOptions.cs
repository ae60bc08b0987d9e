/*
 * Bit flags choosing alarms by owner; All sets all three bits, 1 | 2 | 4 = 7.
 */
using System;

namespace Solrovia.Unison.Abstractions.Enums
{
    [Flags]
    public enum AlarmOwnerFilterOptions
    {
        None = 0,
        MyAlarms = 1,
        OthersAlarms = 2,
        NoOwnerAlarms = 4,
        All = MyAlarms | OthersAlarms | NoOwnerAlarms
    }
}
