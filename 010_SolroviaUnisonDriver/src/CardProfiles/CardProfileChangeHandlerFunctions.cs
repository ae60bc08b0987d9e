/*
 * Holds the delegates set via function-based registration and adapts the typed Update to the
 * generic update interface.
 */
using Solrovia.Unison.Driver.Core;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Solrovia.Unison.Driver.CardProfiles
{
    internal class CardProfileChangeHandlerFunctions : ICardProfileChangeHandlerFunctions, IUpdateHandlerFunctions<CardProfileInfo>
    {
        public Func<INodeContext, IEnumerable<CardProfileInfo>, bool> Synchronize { get; set; }

        public Func<INodeContext, CardProfileChangeSet, bool> Update { get; set; }


        Func<INodeContext, ChangeSet<CardProfileInfo>, bool> IUpdateHandlerFunctions<CardProfileInfo>.Update
        {
            // Null when Update is unset; otherwise rewraps each generic set as a
            // CardProfileChangeSet keeping its version.
            get => Update is null ? null : (INodeContext nc, ChangeSet<CardProfileInfo> cs) => Update(nc, new CardProfileChangeSet(cs.GetChangesAs<CardProfileChange>(), cs.Version));
            // Assign the typed Update instead.
            set => throw new NotSupportedException();
        }
    }
}
