/*
 * Bit flags for a user's access rights; values combine with bitwise OR, so one value can hold any
 * mix of the four single-bit rights.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    using System;
    using GalleFen.Common.Localization;

    [Localize]
    [Flags]
    public enum UserAccessFlags
    {
        /// <summary>
        /// None has no bits set and carries no LocalizeElement text.
        /// </summary>
        None = 0x00,

        [LocalizeElement("Allow arm")]
        AllowArm = 0x01,
        [LocalizeElement("Allow disarm")]
        AllowDisarm = 0x02,
        [LocalizeElement("Extended door times")]
        ExtendedTimes = 0x04,
        [LocalizeElement("Command control")]
        CommandControl = 0x08,

        /// <summary>
        /// All is 0x01 | 0x02 | 0x04 | 0x08 = 0x0F, the union of the four single-bit rights; a new
        /// right would fall outside it unless this value changes.
        /// </summary>
        All = 0x0F,
    }
}
