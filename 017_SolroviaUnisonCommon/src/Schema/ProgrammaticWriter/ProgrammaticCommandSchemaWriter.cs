/*
 * Gathers a command type, its decoration and its property decorations into one read-only view for
 * schema writing. The property list is filled once in the constructor, so properties added to the
 * decoration afterwards do not appear in it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Common.Decorations;
using Solrovia.Unison.Common.Schema.Decoration;
using Solrovia.Unison.Common.Schema.ProgrammaticWriter;

namespace Solrovia.Unison.Common.Schema.ProgrammaticWriter
{
    internal class ProgrammaticCommandSchemaWriter : ICommandSchemaWriter
    {
        private readonly Type _command;
        private readonly CommandDecoration _decoration;
        private readonly List<IUnisonPropertyDecoration> _propertyDecoRepos;

        public ProgrammaticCommandSchemaWriter(TypeDecoration<CommandDecoration> commandDecoration)
        {
            _command = commandDecoration.DecoratedType;
            _decoration = commandDecoration.Decoration;

            _propertyDecoRepos = new List<IUnisonPropertyDecoration>();
            commandDecoration.PropertyNames().ToList().ForEach(p =>
            {
                // Each repository must be a CommandPropertyDecorationRepository whose
                // MainDecoration implements IUnisonPropertyDecoration; otherwise the casts throw
                // InvalidCastException.
                _propertyDecoRepos.Add((IUnisonPropertyDecoration)((CommandPropertyDecorationRepository)commandDecoration.Property(p)).MainDecoration);
            });
        }

        public Type Command => _command;

        public ICommandDecoration Details => _decoration;

        public IEnumerable<IUnisonPropertyDecoration> Properties => _propertyDecoRepos;
    }
}
