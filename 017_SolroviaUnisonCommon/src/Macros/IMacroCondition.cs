namespace Solrovia.Unison.Common.Macros
{
    /// <summary>
    /// The IMacroCondition interface.
    /// </summary>
    public interface IMacroCondition
    {
        /// <summary>
        /// Accepts the specified visitor.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        void Accept(IMacroConditionVisitor visitor);

        /// <summary>
        /// Sames as.
        /// </summary>
        /// <param name="macroCondition">The macro condition.</param>
        /// <returns>System.Boolean.</returns>
        bool SameAs(IMacroCondition macroCondition);
    }

    /// <summary>
    /// The IMacroConditionVisitor interface.
    /// </summary>
    public interface IMacroConditionVisitor
    {
        /// <summary>
        /// Starts the visit.
        /// </summary>
        /// <param name="c">The MacroCondition.</param>
        void StartVisit(CompositeCondition c);

        /// <summary>
        /// Ends the visit.
        /// </summary>
        /// <param name="c">The MacroCondition.</param>
        void EndVisit(CompositeCondition c);

        /// <summary>
        /// Visits the specified MacroConditions.
        /// </summary>
        /// <param name="c">The MacroCondition.</param>
        void Visit(IMacroComparisonCondition c);
    }
}
