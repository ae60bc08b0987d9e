/*
 * Exposes a CommandLink through ICommandLinkSchemaWriter. It reads the node type and command type
 * from the link on every access and hands back the link itself as its decoration details.
 */
using System;
using Solrovia.Unison.Common.Schema.Decoration;
using Solrovia.Unison.Common.Schema.ProgrammaticWriter;

namespace Solrovia.Unison.Common.Schema.ProgrammaticWriter
{
    internal class ProgrammaticCommandLinkSchemaWriter : ICommandLinkSchemaWriter
    {
        private readonly CommandLink _commandLink;

        public ProgrammaticCommandLinkSchemaWriter(CommandLink link)
        {
            _commandLink = link;
        }

        public Type NodeType => _commandLink.NodeType;

        public Type Command => _commandLink.CommandType;

        public ICommandLinkDecoration Details => _commandLink;
    }
}
