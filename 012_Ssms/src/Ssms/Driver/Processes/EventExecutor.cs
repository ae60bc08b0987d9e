/*
 * Holds an ordered list of handlers for one SSMS node type and event mnemonic and runs them all
 * with the same node, event time, activity details and sync flag.
 */
using System;
using System.Collections.Generic;
using QUARIRIA.XMLSchemaLibrary;
using Solrovia.Unison.Driver.Node;
using SSMS.Schema.Nodes;

namespace SSMS.Driver.Processes
{
    public class EventExecutor
    {
        public SSMNodeType NodeType { get; private set; }
        public int Mnemonic { get; private set; }
        private readonly List<Action<UnisonNode, DateTime, XML_Activity, bool>> _actions = new List<Action<UnisonNode, DateTime, XML_Activity, bool>>();

        public EventExecutor(SSMNodeType nodeType, int mnemonic)
        {
            NodeType = nodeType;
            Mnemonic = mnemonic;
        }

        public void Add(Action<UnisonNode, DateTime, XML_Activity, bool> action)
        {
            _actions.Add(action);
        }

        public void Execute(UnisonNode node, DateTime eventTime, XML_Activity eventDetails, bool sync = false)
        {
            // Handlers run in the order added; one that throws stops the rest, since List.ForEach
            // propagates the exception.
            _actions.ForEach(a => a.Invoke(node, eventTime, eventDetails, sync));
        }
    }
}
