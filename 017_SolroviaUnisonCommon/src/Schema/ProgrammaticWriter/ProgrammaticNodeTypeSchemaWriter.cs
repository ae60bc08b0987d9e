/*
 * Builds a read-only schema view of one node type: its type, its decoration and one property
 * writer per property name. The wrappers are created once in the constructor, so later property
 * changes to the type decoration do not show up in Properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Common.Decorations;
using Solrovia.Unison.Common.Schema.Decoration;
using Solrovia.Unison.Common.Schema.ProgrammaticWriter;

namespace Solrovia.Unison.Common.Schema.ProgrammaticWriter
{
    internal class ProgrammaticNodeTypeSchemaWriter : INodeTypeSchemaWriter
    {
        private readonly Type _nodeType;
        private readonly NodeTypeDecoration _decoration;
        private readonly List<ProgrammaticNodeTypePropertySchemaWriter> _wrappedPropertyDecoRepos;

        public ProgrammaticNodeTypeSchemaWriter(TypeDecoration<NodeTypeDecoration> typeDecoration)
        {
            _nodeType = typeDecoration.DecoratedType;
            _decoration = typeDecoration.Decoration;

            _wrappedPropertyDecoRepos = new List<ProgrammaticNodeTypePropertySchemaWriter>();
            typeDecoration.PropertyNames().ToList().ForEach(p =>
            {
                // Each entry returned by Property must be a NodeTypePropertyDecorationRepository;
                // otherwise the cast throws InvalidCastException.
                _wrappedPropertyDecoRepos.Add(new ProgrammaticNodeTypePropertySchemaWriter((NodeTypePropertyDecorationRepository)typeDecoration.Property(p)));
            });
        }

        public Type NodeType => _nodeType;

        public INodeTypeDecoration Details => _decoration;

        public IEnumerable<INodeTypePropertySchemaWriter> Properties => _wrappedPropertyDecoRepos;
    }
}
