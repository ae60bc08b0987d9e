/*
 * Marks a parameter whose argument ThreadProxy replaces with a clone before queuing the call.
 */
#region

using System;

#endregion

namespace WELNETEC.Threading
{
    [AttributeUsage(AttributeTargets.Parameter)]
    public class CopyToThreadAttribute : Attribute
    {
    }
}
