using Autofac;
using Solrovia.Unison.Driver.CardProfiles;
using Solrovia.Unison.Driver.CardProfiles.Manager;
using Solrovia.Unison.Driver.Core;
using System;

namespace Solrovia.Unison.Driver
{

    public static class CardProfileBehaviourWriterExtensions
    {
        /// <summary>
        /// Subscribe types in any DLL to handle changes
        /// </summary>
        public static void CardProfileChangeHandler<TNode, THandler>(this IDriverBehaviourWriter bw) where THandler : ICardProfileChangeHandler<TNode>
        {
            // The handler is resolved from the container as ICardProfileChangeHandler<TNode>, so
            // this registration is what makes the manager create a task for TNode nodes.
            bw.RegisterType<THandler>().As<ICardProfileChangeHandler<TNode>>();
        }
        /// <summary>
        /// Subscribe with a lambda function - for use with local functions only
        /// </summary>
        public static void CardProfileChangeHandler<TNode>(this IDriverBehaviourWriter bw, Action<ICardProfileChangeHandlerFunctions> registeredFunctions)
        {
            var f = new CardProfileChangeHandlerFunctions();
            // The caller fills in Synchronize and Update on f before it is wrapped, so either can
            // be left null.
            registeredFunctions(f);
            var handler = new CardProfileChangeHandler<TNode>(f);
            // The same handler instance is registered for every resolution.
            bw.RegisterInstance<ICardProfileChangeHandler<TNode>>(handler);
        }

    }
}
