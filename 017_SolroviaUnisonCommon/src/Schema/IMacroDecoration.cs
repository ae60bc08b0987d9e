namespace Solrovia.Unison.Common.Schema
{
    using System.Collections.Generic;

    /// <summary>
    /// Interface MacroDefinition
    /// </summary>
    public interface IMacroDecoration
    {
        /// <summary>
        /// Gets or sets the node common parent depth.
        /// </summary>
        /// <value>The node common parent depth.</value>
        int NodeCommonParentDepth { get; set; }

        /// <summary>
        /// Gets or sets the conditions count.
        /// </summary>
        /// <value>The conditions count.</value>
        int? ConditionsCount { get; set; }

        /// <summary>
        /// Gets or sets the actions count.
        /// </summary>
        /// <value>The actions count.</value>
        int? ActionsCount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to show properties.
        /// </summary>
        /// <value>True if show properties; otherwise, <c>false</c>if not<c>false</c>.</value>
        bool ShowProperties { get; set; }

        /// <summary>
        /// Gets the manual types.
        /// </summary>
        /// <value>The manual types.</value>
        IEnumerable<IMacroManualTypeDecoration> ManualTypes { get; }

        /// <summary>
        /// Gets the conditions.
        /// </summary>
        /// <value>The conditions.</value>
        IConditions Conditions { get; }

        /// <summary>
        /// Gets the actions.
        /// </summary>
        /// <value>The actions.</value>
        IEnumerable<IMacroActionDecoration> Actions { get; }

        /// <summary>
        /// Gets the type of the manual.
        /// </summary>
        /// <param name="manualTypeId">manualType identifier.</param>
        /// <returns>IMacroManualTypeDecoration.</returns>
        IMacroManualTypeDecoration GetManualType(string manualTypeId);
        /// <summary>
        /// Lookups by node type, schedule id or manual type id; the result when nothing matches
        /// depends on the implementation.
        /// </summary>
        IMacroConditionDecoration GetConditionDecoForNodeType<TNodeType>();
        IMacroConditionDecoration GetConditionDecoForSchedule(string scheduleId);
        /// <summary>
        /// Manual type ids should match ids given to GetManualType and to the manual type writer.
        /// </summary>
        IMacroConditionDecoration GetConditionDecoForManual(string manualTypeId);
        IMacroActionDecoration GetActionDecoForNodeType<TNodeType>();
        IMacroActionDecoration GetActionDecoForManual(string manualTypeId);
    }
}
