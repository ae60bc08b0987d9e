/*
 * Bit flags built by shifts, Hide 1, Show 2, Responsibility 4, with All equal to 7.
 */
using System;

namespace Solrovia.Unison.Abstractions.Enums
{
    [Flags]
    public enum AreaOfResponsibilityAvailability
    {
        None = 0,
        Hide = 1 << 0,
        Show = 1 << 1,
        Responsibility = 1 << 2,
        All = Hide | Show | Responsibility
    }
}
