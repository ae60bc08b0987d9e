namespace Solrovia.Unison.Common.Schema
{
    using System.Collections.Generic;
    using System.Drawing;

    /// <summary>
    /// Interface IManualType
    /// </summary>
    public interface IMacroManualTypeDecoration
    {
        /// <summary>
        /// Name
        /// </summary>
        /// <value>The name.</value>
        string Id { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; set; }

        /// <summary>
        /// Icon
        /// </summary>
        /// <value>The icon.</value>
        Bitmap Icon { get; set; }


        /// <summary>
        /// Gets the manual instances.
        /// </summary>
        /// <value>The manual instances.</value>
        IEnumerable<MacroConditionInstanceDetail> ManualInstances { get; }

        /// <summary>
        /// Adds the manual instance.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="name">The name.</param>
        void AddManualInstance(string id, string name);
    }
}
