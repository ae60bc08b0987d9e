namespace Solrovia.Unison.Common.Macros
{
    using System.Collections.Generic;

    /// <summary>
    /// The IMacroComparisonCondition interface.
    /// </summary>
    public interface IMacroComparisonCondition : IMacroCondition
    {
        /// <summary>
        /// Gets or sets the comparison.
        /// </summary>
        /// <value>The comparison.</value>
        MacroConditionComparison Comparison { get; set; }

        /// <summary>
        /// Gets or sets the comparison value.
        /// </summary>
        /// <value>The comparison value.</value>
        ComparisonValue ComparisonValue { get; set; }
    }

    /// <summary>
    /// The IMacroCompositeCondition interface.
    /// </summary>
    internal interface IMacroCompositeCondition : IMacroCondition
    {
        /// <summary>
        /// Gets the conditions.
        /// </summary>
        /// <value>The conditions.</value>
        List<IMacroCondition> Conditions { get; }
    }
}
