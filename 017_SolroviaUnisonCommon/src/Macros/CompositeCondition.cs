/*
 * Holds child macro conditions in one list and walks them for visitors and comparisons; the
 * subclasses differ only in ToString. Accept calls StartVisit on the composite, visits each child
 * depth first and in order, then calls EndVisit.
 */
using System.Collections.Generic;
using System.Linq;

namespace Solrovia.Unison.Common.Macros
{
    /// <summary>
    /// A condition made of other conditions. ToString names the kind; the saved XML keys on it.
    /// </summary>
    public abstract class CompositeCondition : IMacroCompositeCondition
    {
        public List<IMacroCondition> Conditions { get; } = new List<IMacroCondition>();

        /// <summary>
        /// The list is cleared before conditions is enumerated, so conditions must not be a lazy
        /// view over Conditions itself; a null argument throws and leaves the list empty.
        /// </summary>
        public void ReplaceConditions(IEnumerable<IMacroCondition> conditions)
        {
            Conditions.Clear();
            Conditions.AddRange(conditions);
        }

        public void Accept(IMacroConditionVisitor visitor)
        {
            visitor.StartVisit(this);
            foreach (var condition in Conditions)
                condition.Accept(visitor);
            visitor.EndVisit(this);
        }

        public bool SameAs(IMacroCondition macroCondition)
        {
            // The runtime types must match, and the children are compared pairwise in order. For
            // example, And(a, b) matches And(a, b) but not Or(a, b), and two empty Ands match. The
            // comparison stops at the first pair that differs.
            return macroCondition is CompositeCondition other && other.GetType() == GetType()
                   && other.Conditions.Count == Conditions.Count
                   && Conditions.Zip(other.Conditions, (a, b) => a.SameAs(b)).All(same => same);
        }
    }

    public class AndMacroCondition : CompositeCondition
    {
        public override string ToString() => "And";
    }

    public class OrMacroCondition : CompositeCondition
    {
        public override string ToString() => "Or";
    }

    public class NorMacroCondition : CompositeCondition
    {
        public override string ToString() => "Nor";
    }
}
