/*
 * Represents a single macro comparison, made of a source target, a comparison and a value, and
 * converts condition trees to and from XML text. Serialise optionally maps the tree through ToRaw,
 * then walks it with a visitor that writes CompositeCondition elements and one element per
 * RawCondition. Deserialise parses that XML and optionally maps the result through FromRaw.
 * Attribute names come from property names looked up with PropertyHelper, so renaming those
 * properties changes the XML format. Any parse failure is swallowed and yields null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Solrovia.Unison.Common.Macros
{
    public class RawCondition : IMacroComparisonCondition
    {
        public MacroTarget Source { get; set; }
        public MacroConditionComparison Comparison { get; set; }
        public ComparisonValue ComparisonValue { get; set; }

        public void Accept(IMacroConditionVisitor visitor)
        {
            visitor.Visit(this);
        }
        public bool SameAs(IMacroCondition macroCondition)
        {

            var condition = macroCondition as RawCondition;
            // Returns false when the other condition is not a RawCondition or either side has no
            // Source. Otherwise it compares Comparison, ComparisonValue and the InstanceId,
            // InstancePropertyId and InstanceType of both sources.
            if (condition?.Source == null || Source == null)
                return false;
            return condition.Comparison == Comparison &&
                   condition.ComparisonValue == ComparisonValue &&
                   condition.Source.InstanceId.Equals(Source.InstanceId) &&
                   condition.Source.InstancePropertyId.Equals(Source.InstancePropertyId) &&
                   condition.Source.InstanceType.Equals(Source.InstanceType);
        }

        /// <summary>
        /// Static hooks shared by all callers. ToRaw converts a tree before it is written and
        /// FromRaw after it is read. When a hook is null, the tree passes through unchanged.
        /// </summary>
        public static Func<IMacroCondition, IMacroCondition> ToRaw { get; set; }

        public static Func<IMacroCondition, IMacroCondition> FromRaw { get; set; }

        public static string Serialise(object conditions)
        {
            var macroConditions = conditions as IMacroCondition;
            // Anything that is not an IMacroCondition, including null, serialises to an empty
            // string.
            if (macroConditions == null)
                return string.Empty;
            if (ToRaw != null)
                macroConditions = ToRaw(macroConditions);

            var serializer = new RawConditionSerializer();
            // Accept on the root drives this serializer through the tree. ToString then flushes
            // the buffered XML and returns it.
            macroConditions.Accept(serializer);
            return serializer.ToString();
        }

        public static object Deserialise(string conditions)
        {
            // Null or empty text, or any parse failure, yields null here, and FromRaw is still
            // called with that null when it is set.
            var desirializer = new RawConditionDesirializer();
            var con = desirializer.Deserialize(conditions);
            if (FromRaw != null)
                con = FromRaw(con);
            return con;
        }

        private sealed class RawConditionSerializer : IMacroConditionVisitor
        {
            private System.Text.StringBuilder _output;
            /// <summary>
            /// The writer buffers into _output, so ToString must flush before reading or the text
            /// may be incomplete.
            /// </summary>
            private XmlWriter _writer;

            public RawConditionSerializer()
            {
                _output = new System.Text.StringBuilder();
                // The default settings keep the XML declaration ahead of the root element, and the
                // deserializer skips exactly one node to get past it.
                _writer = XmlWriter.Create(_output, new XmlWriterSettings {Indent = true});
            }

            public void StartVisit(CompositeCondition c)
            {
                // An empty composite writes no element, and EndVisit skips the end tag to match,
                // so the tags stay balanced. An empty root therefore reads back as null.
                if (!c.Conditions.Any())
                    return;

                _writer.WriteStartElement("CompositeCondition");
                // Type holds the composite's ToString text, the same key the deserializer's lookup
                // table is built from.
                _writer.WriteAttributeString("Type", c.ToString());
            }

            public void EndVisit(CompositeCondition c)
            {
                if (!c.Conditions.Any())
                    return;
                _writer.WriteEndElement();
            }

            public void Visit(IMacroComparisonCondition c)
            {
                var condition = c as RawCondition;
                // Comparison conditions of any other class are skipped without output.
                if (condition == null)
                    return;
                // The element name is the runtime class name. The reader treats every child
                // element not named CompositeCondition as a raw condition.
                _writer.WriteStartElement(condition.GetType().Name);

                var attrName = PropertyHelper.FindProperty<MacroTarget>(p => p.TargetType).Name;
                // Source must be non-null here, or this line throws.
                var attrValue = condition.Source.TargetType.ToString();
                _writer.WriteAttributeString(attrName, attrValue);
                
                attrName = PropertyHelper.FindProperty<MacroTarget>(p => p.InstanceId).Name;
                attrValue = condition.Source.InstanceId;
                _writer.WriteAttributeString(attrName, attrValue);
                
                attrName = PropertyHelper.FindProperty<MacroTarget>(p => p.InstancePropertyId).Name;
                attrValue = condition.Source.InstancePropertyId;
                _writer.WriteAttributeString(attrName, attrValue);
                
                attrName = PropertyHelper.FindProperty<MacroTarget>(p => p.InstanceType).Name;
                attrValue = condition.Source.InstanceType;
                _writer.WriteAttributeString(attrName, attrValue);

                attrName = PropertyHelper.FindProperty<RawCondition>(p => p.Comparison).Name;
                attrValue = condition.Comparison.ToString();
                _writer.WriteAttributeString(attrName, attrValue);
                
                attrName = PropertyHelper.FindProperty<RawCondition>(p => p.ComparisonValue).Name;
                attrValue = condition.ComparisonValue;
                _writer.WriteAttributeString(attrName, attrValue);

                _writer.WriteEndElement();
            }

            public override string ToString()
            {
                _writer.Flush();
                return _output.ToString();
            }
        }

        private sealed class RawConditionDesirializer
        {
            /// <summary>
            /// Maps each composite's ToString text to its type. Only And, Or and Nor composites can
            /// be read back, and the table is built once for the process.
            /// </summary>
            private static Dictionary<string, Type> _compositeLookup = new Dictionary<string, Type>
            {
                {new AndMacroCondition().ToString(), typeof (AndMacroCondition)},
                {new OrMacroCondition().ToString(), typeof (OrMacroCondition)},
                {new NorMacroCondition().ToString(), typeof(NorMacroCondition)}
            };

            public IMacroCondition Deserialize(string xml)
            {
                if (string.IsNullOrEmpty(xml))
                    return null;
                // Every exception below is caught and turned into null, including bad XML, unknown
                // composite types and failed enum parsing. One bad leaf therefore discards the
                // whole tree.
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml(xml);
                    // Skips the first node, which the serializer's XML declaration occupies, to
                    // reach the root element. That root must be a composite.
                    XmlNode xn = xmlDoc.FirstChild.NextSibling;
                    return DeserializeCompositeCondition(xn);
                }
                catch
                {
                }
                return null;
            }

            private IMacroCondition DeserializeCompositeCondition(XmlNode node)
            {
                var element = node as XmlElement;
                if (element == null)
                    throw new Exception("Deserializing error: Unexpected node");
                Type compositeConditionType;
                // A missing Type attribute reads as an empty string, which matches no key and
                // throws.
                if (!_compositeLookup.TryGetValue(element.GetAttribute("Type"), out compositeConditionType))
                    throw new Exception("Deserializing error: Unsupported composite condition");
                // The composite is built through its parameterless constructor before its children
                // are parsed.
                var compCon = Activator.CreateInstance(compositeConditionType) as CompositeCondition;

                var conditions = new List<IMacroCondition>();

                // With XmlDocument's default whitespace handling, the indentation adds no child
                // nodes. Any non-element child, such as a comment, makes DeserializeRawCondition
                // throw.
                foreach (XmlNode child in element.ChildNodes)
                {
                    if (child.Name.Equals("CompositeCondition"))
                    {
                        var composite = DeserializeCompositeCondition(child);
                        if (composite != null)
                            conditions.Add(composite);
                    }
                    else
                    {
                        var rc = DeserializeRawCondition(child);
                        if (rc != null)
                            conditions.Add(rc);
                    }
                }
                // Gives the new composite the parsed children, in document order.
                compCon.ReplaceConditions(conditions);
                return compCon;
            }

            private IMacroCondition DeserializeRawCondition(XmlNode node)
            {
                var element = node as XmlElement;
                if (element == null)
                    throw new Exception("Deserializing error: Unexpected node");
                RawCondition rawCondition = new RawCondition();
                // Enum.Parse throws on a missing or unknown name, and the catch in Deserialize
                // then turns the whole result into null.
                rawCondition.Comparison = (MacroConditionComparison) Enum.Parse(typeof (MacroConditionComparison),
                    element.GetAttribute(PropertyHelper.FindProperty<RawCondition>(p => p.Comparison).Name));
                // Missing attributes read as empty strings, not null.
                rawCondition.ComparisonValue =
                    element.GetAttribute(PropertyHelper.FindProperty<RawCondition>(p => p.ComparisonValue).Name);
                rawCondition.Source = new MacroTarget()
                {
                    TargetType = (TargetType) Enum.Parse(typeof (TargetType),
                        element.GetAttribute(PropertyHelper.FindProperty<MacroTarget>(p => p.TargetType).Name)),
                    InstanceId = element.GetAttribute(PropertyHelper.FindProperty<MacroTarget>(p => p.InstanceId).Name),
                    InstancePropertyId =
                        element.GetAttribute(PropertyHelper.FindProperty<MacroTarget>(p => p.InstancePropertyId).Name),
                    InstanceType =
                        element.GetAttribute(PropertyHelper.FindProperty<MacroTarget>(p => p.InstanceType).Name)
                };
                return rawCondition;
            }
        }
    }
}
