/*
 * Bit flags marking alarm detail log stages; e.g. Active | Acked is 3.
 */
using System;

namespace Solrovia.Unison.Abstractions.Enums
{
    [Flags]
    public enum AlarmDetailLogFlags
    {
        None = 0,
        Active = 1,
        Acked = 2,
        Restored = 4,
        Closed = 8,
        Completed = 16,
    }
}
