/*
 * Bit flags for methods, one member for each power of two from 1 to 2097152, that is bits 0 to 21
 * without gaps, so they combine with | and none overlap.
 */
using System;

namespace Solrovia.Unison.Abstractions.Enums
{
    [Flags]
    public enum MethodFlags
    {
        None              = 0,
        Block             = 1,
        PnP               = 2,
        Zone              = 4,
        NoMulti           = 8,
        ShowOnly          = 16,
        ExecuteFromLog    = 32,
        OptionalPPage     = 64,
        NoLog             = 128,
        Priority          = 256,
        BatchUpdate       = 512,
        NoResultWhenMulti = 1024,
        VMSSetGranularity = 2048,
        CustomPPageResult = 4096,
        AutoOnly          = 8192,
        NoCommandInit     = 16384,
        UserCallable      = 32768,
        Internal          = 65536,
        MethodBroadcast   = 131072,
        Persistent        = 262144,
        OverridableDefaultMethod = 524288,
        Silence           = 1048576,
        /// <summary>
        /// The next free bit is 4194304 (1 &lt;&lt; 22); an int enum has room up to 1 &lt;&lt; 30
        /// for positive flags.
        /// </summary>
        Standalone        = 2097152,
    }
}
