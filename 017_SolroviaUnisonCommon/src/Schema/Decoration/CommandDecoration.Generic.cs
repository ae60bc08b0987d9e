/*
 * Builds the decoration for a command type. The constructor fills the shared CommandDecoration
 * with defaults taken from TCommand and, when asked, registers each public instance property that
 * can be both read and written. The override of CreatePropertyDecorationRepository makes each
 * per-property repository a CommandPropertyDecorationRepository whose main decoration carries an
 * id and name derived from the property name and the property's type.
 */
using System;
using System.Reflection;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.Decorations;

namespace Solrovia.Unison.Common.Schema.Decoration
{
    public class CommandDecoration<TCommand>
        : TypeDecoration<TCommand, CommandDecoration, CommandPropertyDecorationRepository>
    {
        public CommandDecoration(bool autoRegisterProperties)
        {
            // The id comes from the command type via HashCode, so two decorations of the same
            // TCommand get the same id; Name defaults to the type's short name, without namespace.
            Decoration.CommandId = HashCode.GetHashCode(typeof(TCommand));
            Decoration.Name = typeof(TCommand).Name;
            Decoration.Flags = MethodFlags.None;
            Decoration.PPageUrl = string.Empty;
            Decoration.PPageResultUrl = string.Empty;
            Decoration.DesignerGroup = string.Empty;
            // Commands default to a five-minute time to live, and every text field starts empty
            // rather than null.
            Decoration.TimeToLive = TimeSpan.FromMinutes(5);

            if (autoRegisterProperties)
            {
                // Static and non-public properties are left out here; read-only and write-only
                // ones are skipped by the check below.
                var pInfos = DecoratedType.GetProperties(BindingFlags.Public | BindingFlags.Instance);

                foreach (var pInfo in pInfos)
                {
                    // Register any property that is both readable and writable (as we need to be able to write to it).
                    if (pInfo.CanRead && pInfo.CanWrite)
                    {
                        Property(pInfo.Name);
                    }
                }
            }
        }
        
        protected override PropertyDecorationRepository CreatePropertyDecorationRepository(PropertyInfo pInfo)
        {
            // PropertyId is hashed from the property name alone, so equally named properties on
            // different commands get the same id.
            CommandPropertyDecorationRepository repository 
                = new CommandPropertyDecorationRepository(pInfo)
                    {
                        MainDecoration =
                        {
                            PropertyId = HashCode.GetHashCode(pInfo.Name), 
                            Name = pInfo.Name
                        }
                    };

            // Reads MainDecoration again after the initializer, which relies on it yielding the
            // same decoration the initializer filled.
            repository.MainDecoration.SetPropertyType(pInfo);
            return repository;
        }
    }
}
