#region

using System;

#endregion

namespace WELNETEC.Threading
{
    /// <summary>
    /// This Attribute could be applied to classes/methods. [RunAndWaitInLocalThread]
    /// 
    /// This attribute will enable ThreadProxy to submit threadqueue commands which has to wait
    /// until the objects Method has been invoked until returing operation to the caller.
    /// 
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Interface, AllowMultiple = false)]
    public class RunAndWaitInLocalThreadAttribute : Attribute
    {
    }
}
