#region

using System;

#endregion

namespace WELNETEC.Threading
{
    /// <summary>
    /// This Attribute could be applied to classes/methods. [RunInLocalThread]
    /// 
    /// This attribute will enable ThreadProxy to submit threadqueue commands for a objects Method
    /// without waiting for the invocation result to return.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Interface, AllowMultiple = false)]
    public class RunInLocalThreadAttribute : Attribute
    {
    }
}
