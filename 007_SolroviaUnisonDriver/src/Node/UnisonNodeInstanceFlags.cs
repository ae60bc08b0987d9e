using System;

namespace Solrovia.Unison.Driver.Node
{
    /// <summary>
    /// UnisonNodeInstanceFlags
    /// @c UnisonNodeInstanceFlags is a four bit field that is used to track the desinger capabilities
    /// of a given instance of a node.
    /// The flags are meant to indicate the purpose of the usage or intended
    /// behaviour of the UI controls
    /// @li 0x00 = None
    /// @li 0x01 = No Edit - Never Edit this device, neither user or factory editable, but can be removed
    /// @li 0x02 = No Delete - Implies no-edit - device cannot be removed or edited for system configuration e.g. !not removable! 2600
    /// @li 0x04 = No Edit Properties Page - Indicates a system hookup, but the end user should be allowed to view and modify the properties page
    /// @li 0x08 = System Hookup - Hookup (device to area) cannot be removed by end user - but the object itself can
    /// @li 0x10 = No Edit Name (implies No Edit Label)
    /// @li 0x20 = No Edit Label
    /// @li 0x40 = Unused node
    /// @li 0x80 = No Edit Enabled
    /// </summary>
    [Flags]
    public enum UnisonNodeInstanceFlags
    {
        /// <summary>
        /// NoEdit | NoEditLabel = 1 + 32 = 33 (0x21).
        /// </summary>
        None = 0,
        NoEdit = 1,
        NoDelete = 2,
        NoPPageEdit = 4,
        /// <summary>
        /// Holds bit 0x08, which the summary calls System Hookup.
        /// </summary>
        Hidden = 8,
        NoEditName = 16,
        NoEditLabel = 32,
        UnusedNode = 64,
        NoEditEnabled = 128,
        // 256 is NodeFlags.DeleteData in the same Node.NodeFlags column, so these go above it.
        AllowChildGeneration = 512,
        AllowModify = 1024,
        ExternallyUpdatePropertyData = 2048,
    }
}
