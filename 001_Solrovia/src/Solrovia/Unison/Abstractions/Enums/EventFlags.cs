/*
 * Bit flags for event modes and options; each member is a single bit from 2 to 2048.
 */
using System;

namespace Solrovia.Unison.Abstractions.Enums
{
    [Flags]
    public enum EventFlags
    {
        None                = 0,
        /// <summary>
        /// Bit value 1 has no member; ComError starts at 2.
        /// </summary>
        ComError            = 2,
        DefaultBlockable    = 4,

        BlockMode           = 8,
        ZoneDisarmedMode    = 16,
        DisarmedByZoneMode  = 32,
        
        IgnoreInStatusShow  = 64,
        
        ActiveMode          = 128,
        PassiveMode         = 256,

        RequireAlarm        = 512,

        REARM_UPON_CHECKMODE = 1024,
        TERM_UPON_CHECKMODE  = 2048
    }
}
