/*
 * Numbers, 0 to 9, the kinds of card profile field, from Static to parity and calculated kinds;
 * the enum carries the Localize attribute.
 */
using System.Diagnostics.CodeAnalysis;
using GalleFen.Common.Localization;

namespace Solrovia.Unison.Abstractions.Enums
{
    [Localize]
    public enum CardProfileFieldType
    {
        Static = 0,
        SystemNumber = 1,
        CardNumber = 2,
        VersionNumber = 3,
        Misc = 4,
        EvenParity = 5,
        OddParity = 6,
        Checkcard = 7,
        Calculated4 = 8,
        Calculated8 = 9,
    }
}
