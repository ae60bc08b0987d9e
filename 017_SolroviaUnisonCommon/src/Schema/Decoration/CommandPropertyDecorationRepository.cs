/*
 * Per-property repository for command properties, whose MainDecoration gives the property's
 * UnisonPropertyDecoration through DecorateWith, as CommandDecoration<TCommand> fills it.
 */
using System.Reflection;
using Solrovia.Unison.Common.Decorations;

namespace Solrovia.Unison.Common.Schema.Decoration
{
    public class CommandPropertyDecorationRepository : PropertyDecorationRepository
    {
        public UnisonPropertyDecoration MainDecoration { get { return DecorateWith<UnisonPropertyDecoration>(); } }

        public CommandPropertyDecorationRepository(PropertyInfo propertyInfo) : base(propertyInfo)
        { }
    }
}
