/*
 * Bit flags for transfer roles, source 1 and target 2, with All equal to 3.
 */
using System;

namespace Solrovia.Unison.Abstractions.Enums
{
    [Flags]
    public enum AreaOfResponsibilityTransferPermissions
    {
        None = 0,
        Source = 1,
        Target = 2,
        All = Source | Target,
    }
}
