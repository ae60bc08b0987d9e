using System;

namespace Solrovia.Unison.Abstractions.Enums
{
    /// <summary>
    /// Each member is a single bit, so restrictions can be combined, for example NoEdit | NoDelete
    /// = 3.
    /// </summary>
    [Flags]
    public enum NodeFlags
    {
        None = 0,

        NoEdit = 1,

        NoDelete = 2,

        NoPPageEdit = 4,

        Hidden = 8,

        NoEditName = 16,

        NoEditLabel = 32,

        /// <summary>
        /// Segmentation Store Enabled or Disabled flag
        /// If set, the editor must show the enabled/disabled field as disabled 
        /// and show text that the node have been disabled because of a segmentation rule
        /// </summary>
        UnusedNode = 64,

        /// <summary>
        /// NoEditEnabled is 128, the bit after UnusedNode.
        /// </summary>
        NoEditEnabled = 128,
        DeleteData = 256,
    }
}
