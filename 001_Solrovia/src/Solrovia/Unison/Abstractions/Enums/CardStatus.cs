/*
 * Numbers card states 0 to 5 with Active at 0, so a default value reads as Active; carries the
 * Localize attribute.
 */
using GalleFen.Common.Localization;

namespace Solrovia.Unison.Abstractions.Enums
{
    [Localize]
    public enum CardStatus
    {
        Active = 0,
        Blocked = 1,
        Lost = 2,
        Canceled = 3,
        BlockedByCommand = 4,
        Conflict = 5,
    }
}
