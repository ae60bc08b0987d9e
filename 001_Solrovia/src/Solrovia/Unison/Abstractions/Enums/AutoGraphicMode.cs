/*
 * Bit flags 1, 2 and 4 for automatic graphic handling, with None at 0.
 */
using System;

namespace Solrovia.Unison.Abstractions.Enums
{
    [Flags]
    public enum AutoGraphicMode
    {
        None = 0,
        New = 1,
        FirstInList = 2,
        OpenDialog = 4,
    }
}
