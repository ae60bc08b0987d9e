/*
 * Kinds of user data field, with explicit numbers that skip 4 and 7.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    using GalleFen.Common.Localization;

    [Localize]
    public enum UserDataFieldType
    {
        ByMask = 0,
        List = 1,
        EditList = 2,
        Boolean = 3,
        Integer = 5,
        MultiSelectList = 6,
        Date = 8,
        DateAndTime = 9,
        /// <summary>
        /// Double has no explicit value, so it takes the previous value plus one: DateAndTime is 9,
        /// so Double is 10, just below Long at 11.
        /// </summary>
        Double,
        Long = 11,
        ByteArray = 12,
    }
}
