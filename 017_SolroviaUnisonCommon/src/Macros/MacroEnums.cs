namespace Solrovia.Unison.Common.Macros
{
    using Abstractions.Enums;
    using System;

    /// <summary>
    /// Enum MacroConditionComparison
    /// </summary>
    public enum MacroConditionComparison
    {
        /// <summary>
        /// Equal to
        /// </summary>
        Equal,

        /// <summary>
        /// Not Equal to
        /// </summary>
        NotEqual,

        /// <summary>
        /// Less Than
        /// </summary>
        LessThan,

        /// <summary>
        /// Greater than
        /// </summary>
        GreaterThan
    }

    /// <summary>
    /// Enum TargetType
    /// </summary>
    public enum TargetType
    {
        /// <summary>
        /// For a schedule selection
        /// </summary>
        Schedule,

        /// <summary>
        /// For a manual node type selection
        /// </summary>
        NodeType,

        /// <summary>
        /// For a manual node type manual node selection
        /// </summary>
        ManualNodeType,

        /// <summary>
        /// The invalidschedule
        /// </summary>
        InvalidSchedule,

        /// <summary>
        /// The invalidnodetype
        /// </summary>
        InvalidNodeType,

        /// <summary>
        /// The deletednodetype
        /// </summary>
        DeletedNodeType,

        /// <summary>
        /// The deletedschedule
        /// </summary>
        DeletedSchedule
    }
}
