/*
 * A unit of queued work that holds either a delegate with its arguments or a method with its
 * target and arguments. InvokeCommand runs whichever form was given.
 */
#region

using System;
using System.Diagnostics;
using System.Reflection;

#endregion

namespace WELNETEC.Threading
{
    internal class ThreadQueueCommand
    {
        private readonly MethodInfo methodInfo;
        private readonly object owner;
        private readonly Delegate commandDelegate;
        private readonly object[] args;

        /// <summary>
        /// The delegate form leaves owner and methodInfo null.
        /// </summary>
        public ThreadQueueCommand(Delegate commandDelegate, object[] args)
        {
            this.commandDelegate = commandDelegate;
            this.args = args;
        }

        public ThreadQueueCommand(object owner, MethodInfo methodInfo, object[] args)
        {
            this.owner = owner;
            this.methodInfo = methodInfo;
            this.args = args;
        }

        [DebuggerNonUserCode]
        public void InvokeCommand()
        {
            if (commandDelegate != null)
            {
                // DynamicInvoke wraps exceptions thrown by the delegate in a
                // TargetInvocationException. MethodInfo.Invoke does the same for the method form.
                commandDelegate.DynamicInvoke(args);
            }
            else
            {
                // With neither a delegate nor a method set, the command does nothing.
                methodInfo?.Invoke(owner, args);
            }
        }
    }
}
