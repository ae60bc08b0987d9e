/*
 * Numbers log levels by rising severity from Trace 0 to Critical 5, with None highest at 6.
 */
using System;

namespace Solrovia.Unison.Abstractions.Enums
{
    [Serializable]
    public enum DebugLevel
    {
        Trace = 0,

        Debug = 1,

        Info = 2,

        Warning = 3,

        Error = 4,

        Critical = 5,

        None = 6,
    }
}
