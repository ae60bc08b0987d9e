/*
 * Global event codes: 2, 4 and 5 for device states, 100 to 106 for door and call events, and
 * Undefined at 0x80, which is 128.
 */
using System;

namespace Solrovia.Unison.Abstractions.Enums
{
    [Flags]
    public enum EventGlobalType
    {
        None = 0,

        ComError = 2,
        Disabled = 4,
        Tampered = 5,

        Locked = 100,
        Unlocked = 101,
        Accessed = 102,
        Forced = 103,
        Ajar = 104,
        IntercomCall = 105,
        Call_Access_Request = 106,

        Undefined = 0x80
    }
}
