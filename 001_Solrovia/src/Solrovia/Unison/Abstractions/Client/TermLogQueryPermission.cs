/*
 * Numbers the permissions of a term log query view: two general ones, Show and Edit pairs for the
 * query fields, then EditButDontSave variants.
 */
using System.Diagnostics.CodeAnalysis;

namespace Solrovia.Unison.Abstractions.Client
{
    [SuppressMessage("Info Code Smell", "S2344:Enumeration type names should not have \"Flags\" or \"Enum\" suffixes", Justification = "S2344 y")]
    public enum TermLogQueryPermission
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
        /// ShowListAsLog and EditListAsLog take 14 and 15, which shifts every later value by two
        /// against TransmissionLogQueryPermission, so casting a number from one enum to the other
        /// lands on a different member, e.g. 16 is ShowIntervalDays here but
        /// EditButDontSaveIntervalDays there.
        /// </summary>
        ShowListAsLog = 14,
        EditListAsLog = 15,
        ShowIntervalDays = 16,
        EditIntervalDays = 17,

        EditButDontSaveIntervalDays = 18,
        EditButDontSaveIntervalType = 19,
        EditButDontSaveFromDate = 20,
        EditButDontSaveUntilDate = 21,
        EditFilter = 22,
        EditButDontSaveFilter = 23,
        EditButDontSaveSearchIn = 24
    }
}
