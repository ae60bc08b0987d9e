/*
 * Exposes a factory delegate that produces handlers for one node type.
 */
using System;

namespace Solrovia.Unison.Driver.Core.Behaviour
{
    internal interface IAggregateHandler<TNodeType>
    {
        Func<IHandler<TNodeType>> HandlerFunc { get; }
    }
}
