/*
 * Numbers, 0 to 4, the input formats of a card profile field; the enum carries the Localize
 * attribute.
 */
using GalleFen.Common.Localization;

namespace Solrovia.Unison.Abstractions.Enums
{
    [Localize]
    public enum CardProfileFieldInputFormat
    {
        Decimal = 0,
        Hex = 1,
        BCD = 2,
        Binary = 3,
        UCodeNumber = 4,
    }
}
