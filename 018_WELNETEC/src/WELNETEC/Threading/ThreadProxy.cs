/*
 * Wraps a MarshalByRefObject in a RealProxy so that each call is intercepted by Invoke. Run-mode
 * attributes on the class, the method, the declaring interface or the implementing method decide
 * whether a call goes to the target's ISupportsLocalThread queue. Once decided, the mode is cached
 * per MethodInfo. A queued call is either fire-and-forget or blocks the caller until the queue
 * thread runs it; the result comes back through a shared field and an AutoResetEvent. Calls with
 * no mode run directly on the caller's thread, except that event add and remove calls may first
 * rebind their handler to the handler owner's thread proxy.
 */
#region

using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;

#endregion

namespace WELNETEC.Threading
{
    /// <summary>
    /// ThreadProxy - This proxy allows the calls towards the objects methods to be manipulated to execute the calls only on the local thread, using the operation queue.
    /// </summary>
    public class ThreadProxy : RealProxy
    {
        /// <summary>
        /// Maps each intercepted method to its resolved run mode, so the attribute lookup happens
        /// once per method rather than on every call.
        /// </summary>
        private readonly Dictionary<MethodInfo, CachedMethodInfoData> waitMethods = new Dictionary<MethodInfo, CachedMethodInfoData>();
        /// <summary>
        /// Invoke can run on many caller threads at once, so every access to the cache goes through
        /// this lock.
        /// </summary>
        private readonly object waitMethodLock = new object();

        // RunAndWait stuff
        private readonly AutoResetEvent returnEvent;
        /// <summary>
        /// Shared by every waiting call on this proxy; waiting calls take turns under a lock on the
        /// event, so each reads its own result.
        /// </summary>
        private object returnValue;

        /// <summary>
        /// A null WaitMode means no run attribute was found and the call runs directly.
        /// </summary>
        private class CachedMethodInfoData
        {
            public bool? WaitMode { get; set; }
            /// <summary>
            /// Starts false and becomes true only when a parameter scan finds a CopyToThread
            /// argument. Later calls skip the scan while it stays false.
            /// </summary>
            public bool HasCopyArgs { get; set; }
        }

        /// <summary>
        /// The transparent proxy presents the wrapped object's concrete type. AttachServer stores
        /// the real object, which Invoke retrieves with GetUnwrappedServer.
        /// </summary>
        private ThreadProxy(MarshalByRefObject proxyObject) : base(proxyObject.GetType())
        {
            // Starts unsignalled, so a waiting caller blocks until NotifyReturn sets it.
            returnEvent = new AutoResetEvent(false);

            AttachServer(proxyObject);
        }

        public static object NewInstance(MarshalByRefObject proxyObject)
        {
            // Callers cast the returned transparent proxy to the wrapped type or one of its
            // interfaces and call through it.
            return new ThreadProxy(proxyObject).GetTransparentProxy();
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override IMessage Invoke(IMessage message)
        {
            // The wrapper exposes writable Args, so cloned arguments and replaced handlers can be
            // substituted before invocation.
            MethodCallMessageWrapper wrapper = new MethodCallMessageWrapper((IMethodCallMessage)message);
            MethodInfo methodInfo = (MethodInfo)wrapper.MethodBase;
            MarshalByRefObject proxyObject = GetUnwrappedServer();

            bool? waitMode = null;
            // True on an uncached first call, so the parameter scan runs at least once for a
            // method.
            bool hasCopyArgs = true;

            CachedMethodInfoData cachedMethodInfo;
            bool isCached;
            // Both the read here and the write below are locked.
            lock (waitMethodLock)
            {
                isCached = waitMethods.TryGetValue(methodInfo, out cachedMethodInfo);
            }
            // Precedence: class RunInLocalThread, then method RunInLocalThread, then class
            // RunAndWait, then method RunAndWait. For example, a RunAndWait class with a
            // RunInLocalThread method resolves to fire-and-forget.
            if (!isCached)
            {
                // Check attributes
                if (proxyObject.GetType().IsDefined(typeof (RunInLocalThreadAttribute), true))
                {
                    waitMode = false;
                }
                else if (methodInfo.IsDefined(typeof (RunInLocalThreadAttribute), true))
                {
                    waitMode = false;
                }
                else if (proxyObject.GetType().IsDefined(typeof (RunAndWaitInLocalThreadAttribute), true))
                {
                    waitMode = true;
                }
                else if (methodInfo.IsDefined(typeof (RunAndWaitInLocalThreadAttribute), true))
                {
                    waitMode = true;
                }
                    // check interface attributes
                else if (methodInfo.DeclaringType.IsInterface)
                {
                    if (methodInfo.DeclaringType.IsDefined(typeof (RunInLocalThreadAttribute), true))
                    {
                        waitMode = false;
                    }
                    else if (methodInfo.DeclaringType.IsDefined(typeof (RunAndWaitInLocalThreadAttribute), true))
                    {
                        waitMode = true;
                    }
                    else
                    {
                        // find method information in the interface instance
                        var map = proxyObject.GetType().GetInterfaceMap(methodInfo.DeclaringType);
                        // The interface map lists interface methods and their implementations at
                        // matching indexes, which gives the class method for the intercepted
                        // interface method.
                        int index = Array.IndexOf(map.InterfaceMethods, methodInfo);
                        var targetMethod = map.TargetMethods[index];
                        if (targetMethod.IsDefined(typeof (RunInLocalThreadAttribute), true))
                        {
                            waitMode = false;
                        }
                        else if (targetMethod.IsDefined(typeof (RunAndWaitInLocalThreadAttribute), true))
                        {
                            waitMode = true;
                        }
                    }
                }

                // HasCopyArgs is left false here and set by the scan below when it finds a marked
                // parameter.
                cachedMethodInfo = new CachedMethodInfoData
                {
                    WaitMode = waitMode
                };

                // Concurrent first calls may each resolve and store an entry. The resolution is
                // deterministic, so they store the same mode.
                lock (waitMethodLock)
                {
                    waitMethods[methodInfo] = cachedMethodInfo;
                }
            }
            else
            {
                waitMode = cachedMethodInfo.WaitMode;
                hasCopyArgs = cachedMethodInfo.HasCopyArgs;
            }

            if (waitMode.HasValue)
            {
                var threadSupport = proxyObject as ISupportsLocalThread;

                // A target without ISupportsLocalThread falls through to the direct invocation at
                // the end, even when an attribute set a mode.
                if (threadSupport != null)
                {
                    // clone thread copy args
                    if (hasCopyArgs)
                    {
                        // Cloning happens on the caller's thread before queuing, so the queued
                        // call works on its own copy of each marked argument.
                        foreach (var param in methodInfo.GetParameters())
                        {
                            if (param.IsDefined(typeof (CopyToThreadAttribute), true))
                            {
                                cachedMethodInfo.HasCopyArgs = true;
                                wrapper.Args[param.Position] = CloneObject(wrapper.Args[param.Position]);
                            }
                        }
                    }

                    if (!waitMode.Value)
                    {
                        // fire & forget commands
                        threadSupport.GetThreadQueue().AddCommand(proxyObject, methodInfo, wrapper.Args);

                        // Returns to the caller immediately with a null return value and the
                        // current arguments, before the queue has run the command.
                        return new ReturnMessage(null, wrapper.Args, wrapper.Args.Length, wrapper.LogicalCallContext, null);
                    }

                    // invoke & wait for results
                    object waitResult;
                    Exception error = null;
                    // Holding this lock lets only one waiting call per proxy be in flight, so the
                    // shared returnValue cannot be overwritten by another caller.
                    lock (returnEvent)
                    {
                        // The closure captures the method, arguments and error slot. It is queued
                        // with an empty argument array because the delegate takes no parameters.
                        threadSupport.GetThreadQueue().AddCommand(new ThreadQueue.QueueCommand(() =>
                        {
                            object result = null;
                            try
                            {
                                result = methodInfo.Invoke(proxyObject, wrapper.Args);
                            }
                            catch (Exception e)
                            {
                                // MethodInfo.Invoke wraps an exception thrown by the target in a
                                // TargetInvocationException. It is kept here and handed to the
                                // caller.
                                error = e;
                            }
                            finally
                            {
                                // On failure, result is still null, so the waiter is released with
                                // a null value.
                                NotifyReturn(result);
                            }
                        }), Array.Empty<object>());

                        // Blocks until the queue runs the command; NotifyReturn is reached even
                        // when the command throws.
                        returnEvent.WaitOne(); // wait
                        // Read while still holding the lock, before another waiting call can
                        // replace it.
                        waitResult = returnValue;
                    }

                    if (error != null)
                    {
                        // This ReturnMessage makes the proxy throw the captured exception on the
                        // caller's thread.
                        return new ReturnMessage(error, wrapper);
                    }

                    return new ReturnMessage(waitResult, wrapper.Args, wrapper.Args.Length, wrapper.LogicalCallContext, wrapper);
                }
            }
            else if (methodInfo.Name.StartsWith("add_") || methodInfo.Name.StartsWith("remove_"))
            {
                EventInfo ev = null;
                if (methodInfo.Name.StartsWith("add_"))
                {
                    ev = proxyObject.GetType().GetEvent(methodInfo.Name.Replace("add_", ""));
                }
                else if (methodInfo.Name.StartsWith("remove_"))
                {
                    ev = proxyObject.GetType().GetEvent(methodInfo.Name.Replace("remove_", ""));
                }

                if (ev != null)
                {
                    // For event accessors, the single argument is the handler delegate.
                    var targetDel = (MulticastDelegate)wrapper.Args[0];
                    // Only a handler whose method has RunInLocalThread and whose target implements
                    // ISupportsLocalThread is rebound. The rebound delegate calls through that
                    // target's thread proxy, so raising the event queues the handler on the
                    // target's thread.
                    if (targetDel.Method.IsDefined(typeof (RunInLocalThreadAttribute), true))
                    {
                        var handlerSupport = targetDel.Target as ISupportsLocalThread;
                        if (handlerSupport != null)
                        {
                            wrapper.Args[0] = Delegate.CreateDelegate(targetDel.GetType(), handlerSupport.GetThreadProxy(), targetDel.Method);
                        }
                    }
                }
            }

            // invoke
            return new ReturnMessage(methodInfo.Invoke(proxyObject, wrapper.Args), wrapper.Args, wrapper.Args.Length, wrapper.LogicalCallContext, wrapper);
        }

        /// <summary>
        /// Tries ICloneable first, then a shallow MemberwiseClone by reflection, and passes the
        /// original object through when both fail. A null argument throws inside the try and
        /// therefore comes back as null.
        /// </summary>
        private object CloneObject(object obj)
        {
            if (obj is ICloneable)
            {
                return ((ICloneable)obj).Clone();
            }
            try
            {
                // A memberwise copy is shallow, so objects referenced by the argument are still
                // shared with the caller.
                return
                    obj.GetType().GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(obj, null);
            }
            catch
            {
                return obj;
            }
        }

        /// <summary>
        /// Runs on the queue thread. The result is stored before Set, so the woken caller reads it
        /// after WaitOne returns.
        /// </summary>
        private void NotifyReturn(object result)
        {
            returnValue = result;
            returnEvent.Set();
        }
    }
}
