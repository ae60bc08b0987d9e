using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Solrovia.Unison.Common.Macros
{
    /// <summary>
    /// One macro action: the command (InstancePropertyId) to run on its target. Saved as the
    /// children of an Actions element.
    /// </summary>
    public class RawAction
    {
        public MacroTarget Target { get; set; }

        public static string Serailse(object actions)
        {
            var list = actions as IEnumerable<RawAction>;
            // Anything that is not a sequence of RawAction, null included, saves as an empty
            // string, which Deserialise turns back into null.
            if (list == null)
                return string.Empty;
            // Actions without a target are dropped. An empty list still writes an Actions element,
            // which reads back as an empty list rather than null.
            return new XElement("Actions", list.Where(a => a?.Target != null).Select(a => new XElement(nameof(RawAction),
                new XAttribute(nameof(MacroTarget.TargetType), a.Target.TargetType),
                new XAttribute(nameof(MacroTarget.InstanceId), a.Target.InstanceId ?? string.Empty),
                new XAttribute(nameof(MacroTarget.InstancePropertyId), a.Target.InstancePropertyId ?? string.Empty),
                new XAttribute(nameof(MacroTarget.InstanceType), a.Target.InstanceType ?? string.Empty)))).ToString();
        }

        public static object Deserialise(string actions)
        {
            if (string.IsNullOrEmpty(actions))
                return null;
            // A missing or unknown TargetType name throws. The result is a List of RawAction typed
            // as object.
            return XElement.Parse(actions).Elements(nameof(RawAction)).Select(e => new RawAction
            {
                Target = new MacroTarget
                {
                    TargetType = (TargetType)Enum.Parse(typeof(TargetType), (string)e.Attribute(nameof(MacroTarget.TargetType))),
                    InstanceId = (string)e.Attribute(nameof(MacroTarget.InstanceId)),
                    InstancePropertyId = (string)e.Attribute(nameof(MacroTarget.InstancePropertyId)),
                    InstanceType = (string)e.Attribute(nameof(MacroTarget.InstanceType))
                }
            }).ToList();
        }
    }
}
