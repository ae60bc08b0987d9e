namespace Solrovia.Unison.Common.Schema
{
    using System.Collections.Generic;
    using System.Drawing;

    /// <summary>
    /// Interface IEventDecoration
    /// </summary>
    public interface IStatusDecoration
    {
        /// <summary>
        /// The Event Id as defined by the driver driver
        /// </summary>
        /// <value>The event identifier.</value>
        int EventId { get; set; }

        /// <summary>
        /// The Event Name, as it will appear in condition and logs
        /// </summary>
        /// <value>The name.</value>
        string Name { get; set; }

        /// <summary>
        /// The Event Global Type.
        /// Global event used across drivers and kernel
        /// </summary>
        /// <value>The type of the event global.</value>
        int EventGlobalType { get; set; }

        /// <summary>
        /// Gets or sets the design group.
        /// </summary>
        /// <value>The design group.</value>
        string DesignGroup { get; set; }

        /// <summary>
        /// Gets or sets the icon.
        /// </summary>
        /// <value>The icon.</value>
        Bitmap Icon { get; set; }

        /// <summary>
        /// Gets or sets the visibility.
        /// </summary>
        /// <value>The visibility.</value>
        NodeStatusVisibility Visibility { get; set; }

        /// <summary>
        /// Gets or sets the visibility priority.
        /// </summary>
        /// <value>The visibility priority.</value>
        int VisibilityPriority { get; set; }

        /// <summary>
        /// Gets the labels.
        /// </summary>
        /// <value>The labels.</value>
        IEnumerable<IStatusLabel> Labels { get; }

        /// <summary>
        /// Maps one integer status value to a label and optional icon; IStatusLabel exposes only
        /// read access to Value and Label.
        /// </summary>
        void SetLabel(int value, string label, Bitmap icon = null);
    }

    /// <summary>
    /// Interface IEventLabelDecoration
    /// </summary>
    public interface IStatusLabel
    {
        /// <summary>
        /// Gets or sets the value of the label.
        /// </summary>
        /// <value>The value.</value>
        int Value { get; }

        /// <summary>
        /// Gets or sets the label of the label.
        /// </summary>
        /// <value>The label.</value>
        string Label { get; }

        /// <summary>
        /// Gets or sets the icon of the Status.
        /// </summary>
        /// <value>The icon.</value>
        Bitmap Icon { get; set; }
    }

    /// <summary>
    /// Defines how a status will be shown in the Control Surface
    /// </summary>
    public enum NodeStatusVisibility
    {
        /// <summary>
        /// When node type is displayed in the Manual Control Panel, this status will never be displayed
        /// </summary>
        Never,

        /// <summary>
        /// When node type is displayed in the Manual Control Panel, this status will only be displayed when the value is default
        /// </summary>
        WhenDefault,

        /// <summary>
        /// When node type is displayed in the Manual Control Panel, this status will only be displayed when the value is not default
        /// </summary>
        WhenNotDefault,

        /// <summary>
        /// When node type is displayed in the Manual Control Panel, this status will always be displayed
        /// </summary>
        Always
    }
}
