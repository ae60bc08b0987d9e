/*
 * Ties one SSMS node type and one status property to the event mnemonics that affect it, with an
 * optional handler per mnemonic; TryExecute runs a mnemonic's handler only when one was
 * registered.
 */
using System;
using System.Collections.Generic;
using SSMS.Schema.Nodes;
using SSMS.Schema.Statuses;
using Solrovia.Unison.Driver;
using Solrovia.Unison.Driver.Node;
using Solrovia.Unison.Model.Interfaces;

namespace SSMS.Driver.Processes
{
    public class StatusSyncMap
    {
        public SSMNodeType NodeType { get; private set; }
        public System.Reflection.PropertyInfo Property { get; private set; }
        public List<int> Mnemonics { get; private set; }
        private readonly Dictionary<int, Action<UnisonNode, DateTime, QUARIRIA.XMLSchemaLibrary.XML_Activity, bool>> _actions = new Dictionary<int, Action<UnisonNode, DateTime, QUARIRIA.XMLSchemaLibrary.XML_Activity, bool>>();

        public StatusSyncMap(SSMNodeType nodeType, System.Reflection.PropertyInfo property)
        {
            Mnemonics = new List<int>();
            NodeType = nodeType;
            Property = property;
        }

        public void Add(int mnemonic, Action<UnisonNode, DateTime, QUARIRIA.XMLSchemaLibrary.XML_Activity, bool> action)
        {
            Mnemonics.Add(mnemonic);
            // Dictionary.Add throws ArgumentException for a mnemonic that already has a handler.
            _actions.Add(mnemonic, action);
        }

        /// <summary>
        /// Records a mnemonic without a handler, so TryExecute ignores it while Mnemonics still
        /// lists it.
        /// </summary>
        public void Add(int mnemonic)
        {
            Mnemonics.Add(mnemonic);
        }

        public void TryExecute(int mnemonic, UnisonNode node, DateTime eventTime, QUARIRIA.XMLSchemaLibrary.XML_Activity eventDetails, bool isSyncing)
        {
            if (_actions.ContainsKey(mnemonic))
            {
                _actions[mnemonic].Invoke(node, eventTime, eventDetails, isSyncing);
            }
        }
    }
}
