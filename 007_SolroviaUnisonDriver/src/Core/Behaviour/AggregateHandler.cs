/*
 * Wraps a factory delegate for a handler of the node type, settable after construction.
 */
using System;

namespace Solrovia.Unison.Driver.Core.Behaviour
{
    internal class AggregateHandler<TNodeType> : IAggregateHandler<TNodeType>
  {
    public Func<IHandler<TNodeType>> HandlerFunc { get; set; }

    public AggregateHandler(Func<IHandler<TNodeType>> hanFunc) { HandlerFunc = hanFunc; }
  }
}
