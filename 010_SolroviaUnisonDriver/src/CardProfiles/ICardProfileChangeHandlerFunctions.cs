using Solrovia.Unison.Driver.Core;
using System;
using System.Collections.Generic;

namespace Solrovia.Unison.Driver.CardProfiles
{
    /// <summary>
    /// Used only when adding handling using functions - include a function for each change type
    /// </summary>
    public interface ICardProfileChangeHandlerFunctions
    {
        /// <summary>
        /// Set a function that will receive a collection of card profiles that need to be synchronized
        /// </summary>
        Func<INodeContext, IEnumerable<CardProfileInfo>, bool> Synchronize { get; set; }

        /// <summary>
        /// Set a function that will receive a set of card profile changes
        /// </summary>
        Func<INodeContext, CardProfileChangeSet, bool> Update { get; set; }
    }

    /// <summary>
    /// Receives the card profile changes for nodes of type TNode.
    /// </summary>
    public interface ICardProfileChangeHandler<TNode> : IUpdateHandler<TNode, CardProfileInfo>
    {
    }
}
