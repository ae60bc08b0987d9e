namespace Solrovia.Unison.Common.Schema
{
    using System.Reflection;
    using Solrovia.Unison.Abstractions.Enums;

    /// <summary>
    /// The ICommandLinkDecoration interface.
    /// </summary>
    public interface ICommandLinkDecoration
    {
        /// <summary>
        /// The property event
        /// </summary>
        /// <value>The property.</value>
        PropertyInfo Event { get; set; }

        /// <summary>
        /// Gets or sets the comparator.
        /// </summary>
        /// <value>The comparator.</value>
        TermComparator Comparor { get; set; }

        /// <summary>
        /// Gets or sets the compared value.
        /// </summary>
        /// <value>The compared value.</value>
        int ComparedValue { get; set; }
    }
}
