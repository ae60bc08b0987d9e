/*
 * Points a status property at another status decoration through an Invert flag; the reflected
 * property is left out of data-contract serialisation.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace Solrovia.Unison.Common.Schema.Decoration
{
    public class StatusAliasDecoration
    {
        [IgnoreDataMember]
        public PropertyInfo TargetProperty { get; set; }

        public StatusDecoration TargetDecoration { get; set; }

        public bool Invert { get; set; }
    }
}
