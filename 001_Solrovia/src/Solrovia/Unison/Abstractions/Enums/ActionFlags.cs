/*
 * Bit flags for an action; each member is a distinct power of two, so they combine with |, e.g.
 * ForcePPage | AutoName is 20.
 */
using System;

namespace Solrovia.Unison.Abstractions.Enums
{
    [Flags]
    public enum ActionFlags
    {
        None                = 0,
        RunInTestMode       = 1,
        RunInNormalMode     = 2,
        ForcePPage          = 4,
        AlwaysForcePPage    = 8,
        AutoName            = 16,        //create name automatically
        ExecuteFromLog      = 32,
        ShowPPageInEvents   = 64
    }
}
