/*
 * Bit flags for client authentication modes, 1 to 8, which can be combined.
 */
using System;

namespace Solrovia.Unison.Abstractions.Enums
{
    [Flags]
    public enum ClientAuthMode
    {
        None = 0,
        Local = 1,
        SSO = 2,
        LegacyAD_Auth = 4,
        LegacyAD_SSO = 8
    }
}
