namespace Solrovia.Unison.Common.Schema
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Reflection;
    using Solrovia.Unison.Abstractions.Enums;

    /// <summary>
    /// Interface IMacroConditionSource
    /// </summary>
    public interface IMacroConditionDecoration
    {
        /// <summary>
        /// Name
        /// </summary>
        /// <value>The source name.</value>
        string Id { get; set; }

        /// <summary>
        /// Gets or sets the type of the source.
        /// </summary>
        /// <value>The type of the source.</value>
        Type NodeType { get; set; }

        /// <summary>
        /// UseAsSchedule
        /// </summary>
        /// <value><c>true</c>if use statuses as schedule; otherwise, <c>false</c>if not<c>false</c>.</value>
        bool UseAsSchedule { get; set; }

        /// <summary>
        /// Statuses added through the methods below.
        /// </summary>
        IEnumerable<MacroConditionStatusDetail> Statuses { get; }

        /// <summary>
        /// Overloads without a comparison leave the comparison to the implementation.
        /// </summary>
        void AddStatus(PropertyInfo status);

        void AddStatus(PropertyInfo status, ComparisonType comparison);

        void AddManualStatus(PropertyInfo status, string name, Bitmap icon);

        void AddManualStatus(PropertyInfo status, string name, ComparisonType comparison, Bitmap icon);

        /// <summary>
        /// String statuses take an input mask in addition to name and icon.
        /// </summary>
        void AddManualStringStatus(PropertyInfo status, string name, string mask, Bitmap icon);

        void AddManualStringStatus(PropertyInfo status, string name, string mask, ComparisonType comparison, Bitmap icon);

        /// <summary>
        /// TEnum is unconstrained here, so it is not checked to be an enum at compile time.
        /// </summary>
        MacroConditionStatusDetail AddEnumStatus<TEnum>(PropertyInfo status);

        MacroConditionStatusDetail AddEnumStatus<TEnum>(PropertyInfo status, string name, Bitmap icon);
    }
}
