/*
 * Numbers the permissions of a transmission log query view, in the same order as
 * TermLogQueryPermission but without the ListAsLog pair.
 */
using System.Diagnostics.CodeAnalysis;

namespace Solrovia.Unison.Abstractions.Client
{
    [SuppressMessage("Info Code Smell", "S2344:Enumeration type names should not have \"Flags\" or \"Enum\" suffixes", Justification = "S2344 y")]
    public enum TransmissionLogQueryPermission
    {
        EditPrintLogItems = 0,
        UpdateList = 1,

        ShowName = 2,
        EditName = 3,
        ShowFromDate = 4,
        EditFromDate = 5,
        ShowUntilDate = 6,
        EditUntilDate = 7,
        ShowIntervalType = 8,
        EditIntervalType = 9,
        ShowSearchIn = 10,
        EditSearchIn = 11,
        ShowFilter = 12,
        ShowPrintLogItems = 13,
        /// <summary>
        /// From here on each value is two lower than the same-named member of
        /// TermLogQueryPermission, e.g. EditFilter is 20 here and 22 there.
        /// </summary>
        ShowIntervalDays = 14,
        EditIntervalDays = 15,

        EditButDontSaveIntervalDays = 16,
        EditButDontSaveIntervalType = 17,
        EditButDontSaveFromDate = 18,
        EditButDontSaveUntilDate = 19,
        EditFilter = 20,
        EditButDontSaveFilter = 21,
        EditButDontSaveSearchIn = 22
    }
}
