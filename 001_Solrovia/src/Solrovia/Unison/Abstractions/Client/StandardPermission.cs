/*
 * Numbers standard view permissions with negative values from -1 to -37, so none of them equals a
 * value of the zero-based permission enums in this namespace, such as TemplatePermission or
 * UserPermission.
 */
using System.Diagnostics.CodeAnalysis;

namespace Solrovia.Unison.Abstractions.Client
{
    [SuppressMessage("Info Code Smell", "S1694:An abstract class should have both abstract and concrete methods", Justification = "StandardPermissions have only one method to implement")]
    public enum StandardPermission
    {
        Create = -1,
        Show = -2,
        Edit = -3,
        Delete = -4,
        ChangeProfile = -5,
        ChangeFolder = -6,
        Print = -7,
        ShowProfile = -8,
        FolderConfig = -9,
        SaveAdvFilter = -10,
        DeleteAdvFilter = -11,
        ShowFilterButtons = -12,
        AllowDockLeft = -13,
        AllowDockBottom = -14,
        AllowDockFill = -15,
        AllowDockRight = -16,
        AllowDockTop = -17,
        AllowFloatingWindow = -18,
        AllowTabbedDocument = -19,
        AllowAutoHide = -20,
        AllowChangeName = -21,
        AllowClose = -22,
        AllowMoveToDockWindow = -23,
        /// <summary>
        /// The numbering skips -24 here and -26 and -27 below, so these values are not contiguous.
        /// </summary>
        AllowResize = -25,
        BlockUpdate = -28,
        TagConfig = -29,
        ShowFolder = -30,
        AllowFloating = -31,
        MainMenuVisible = -32,
        StatusbarVisible = -33,
        AllowMaximise = -34,
        AllowChangeTabColor = -35,
        DefineHotkey = -36,
        /// <summary>
        /// CreateCopy at -37 is the lowest value; a new member needs a value not already used
        /// above.
        /// </summary>
        CreateCopy = -37
    }
}
