/*
 * Lets drivers register an access control change handler for a node type, either as a type the
 * container builds or as a handler built from a set of registered functions.
 */
using Solrovia.Unison.Common.Dependency;
using Solrovia.Unison.Driver.AccessControl.Manager;

namespace Solrovia.Unison.Driver
{
    /// <summary>
    /// Documented in Solrovia.Unison.Driver.AccessControl.dll
    /// </summary>
    public static class AccessControlBehaviourWriterExtensions
    {
        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public static void AccessControlChangeHandler<TNode, THandler>(this IDriverBehaviourWriter bw)
            where THandler : AccessControl.IAccessControlChangeHandler<TNode>
        {
            // The container creates THandler whenever the handler interface for TNode is resolved.
            bw.RegisterType<THandler>().As<AccessControl.IAccessControlChangeHandler<TNode>>();
        }


        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public static void AccessControlChangeHandler<TNode>(this IDriverBehaviourWriter bw, System.Action<AccessControl.IAccessControlChangeHandlerFunctions> registeredFunctions)
        {
            // The delegate goes to one handler instance, which is registered as is, so every
            // resolve shares it.
            var handler = new AccessControlChangeHandler<TNode>(registeredFunctions);
            bw.RegisterInstance<AccessControl.IAccessControlChangeHandler<TNode>>(handler);
        }
    }
}
