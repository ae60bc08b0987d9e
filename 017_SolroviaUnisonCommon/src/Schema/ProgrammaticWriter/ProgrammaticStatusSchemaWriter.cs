/*
 * Lets schema code set a status property's default value and alias on its decoration. The
 * constructor copies the property and decoration out of the given PropertyDecoration and keeps the
 * status repository for alias lookups.
 */
using System.Reflection;
using Solrovia.Unison.Common.Decorations;
using Solrovia.Unison.Common.Schema.Decoration;
using Solrovia.Unison.Common.Schema.ProgrammaticWriter;

namespace Solrovia.Unison.Common.Schema.ProgrammaticWriter
{
    internal class ProgrammaticStatusSchemaWriter : IStatusSchemaWriter
    {
        private readonly PropertyInfo _status;
        private readonly StatusDecoration _decoration;
        private readonly StatusRepository _statusRepo;

        internal ProgrammaticStatusSchemaWriter(PropertyDecoration<StatusDecoration> statusDecoration, StatusRepository statusRepo)
        {
            _status = statusDecoration.PropertyInfo;
            _decoration = statusDecoration.Decoration;
            _statusRepo = statusRepo;
        }

        public PropertyInfo Status => _status;

        public IStatusDecoration Details => _decoration;

        public void DefaultValue(bool defaultValue)
        {
            // Booleans share the integer store as 1 or 0, so DefaultValue(true) and
            // DefaultValue(1) leave the same value.
            _decoration.DefaultValueStore = defaultValue ? 1 : 0;
        }

        public void DefaultValue(int defaultValue)
        {
            _decoration.DefaultValueStore = defaultValue;
        }

        public void AliasFor(PropertyInfo target)
        {
            // Sets the target on whatever alias entry the repository returns for this status.
            var alias = _statusRepo.GetOrDefaultAlias(_status);
            alias.Decoration.TargetProperty = target;
        }
    }
}
