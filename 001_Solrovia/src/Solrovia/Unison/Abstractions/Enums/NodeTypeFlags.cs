/*
 * Bit flags describing a node type; each member is a single bit from 1 to 2097152, combinable with
 * |.
 */
using System;

namespace Solrovia.Unison.Abstractions.Enums
{
    [Flags]
    public enum NodeTypeFlags
    {
        None = 0,
        Root = 1,
        NoDisconnect = 2,
        AccessPointIn = 4,
        AccessPointOut = 8,
        SupportNodeInfoText = 16,
        SupportCopyNode = 32,
        Folder = 64,
        ShowInAccessLog = 128,
        /// <summary>
        /// The next member is 1024, so bit 512 has no member in this enum.
        /// </summary>
        NoCreateRequest = 256,

        //Check if has alarms if node is...
        WarnForMissingAlarms = 1024,

        ErrorForMissingAlarms = 2048,

        AccessPointNoSchedule = 4096,
        DisableDeleteWhenReferenced = 8192,
        SupportVMSPanel = 16384,
        DoNotShowInHWTree = 32768,
        Editable = 65536,
        CanHaveChildren = 131072,
        DynamicChildPoint = 262144,
        Schedule = 524288,
        MandatoryUnison = 1048576,
        /// <summary>
        /// AllowsSelectAll is bit 21; the next free bit is 4194304.
        /// </summary>
        AllowsSelectAll = 2097152
    }
}
