/*
 * Exposes a StatusLink through IStatusLinkSchemaWriter. It reads the node type and status property
 * from the link on each access and returns the link itself as its decoration details.
 */
using System;
using System.Reflection;
using Solrovia.Unison.Common.Schema.Decoration;
using Solrovia.Unison.Common.Schema.ProgrammaticWriter;

namespace Solrovia.Unison.Common.Schema.ProgrammaticWriter
{
    internal class ProgrammaticStatusLinkSchemaWriter : IStatusLinkSchemaWriter
    {
        private readonly StatusLink _statusLink;

        public ProgrammaticStatusLinkSchemaWriter(StatusLink link)
        {
            _statusLink = link;
        }

        public Type NodeType => _statusLink.NodeType;

        public PropertyInfo Status => _statusLink.StatusPropertyInfo;

        public IStatusLinkDecoration Details => _statusLink;
    }
}
