/*
 * Exception callback; CallerMemberName makes memberName default to the name of the invoking
 * member.
 */
using System;
using System.Runtime.CompilerServices;

namespace WELNETEC.DataAccessLayer
{
    public delegate void UnhandledExceptionHandler(Exception ex, [CallerMemberName] string memberName = "");
}
