namespace Solrovia.Unison.Common.Schema
{
    using Solrovia.Unison.Abstractions.Enums;

    /// <summary>
    /// Interface IUserDataFieldDecoration
    /// </summary>
    public interface IUserDataFieldDecoration
    {
        /// <summary>
        /// Gets the type of the field.
        /// </summary>
        /// <value>The type of the field.</value>
        UserDataFieldType FieldType { get; }

        /// <summary>
        /// Gets the force update settings.
        /// </summary>
        /// <value>The force update settings.</value>
        ForceUpdateSettings ForceUpdateSettings { get; }

        /// <summary>
        /// Gets a value indicating whether this field is unique.
        /// </summary>
        /// <value><c>true</c> if this field is unique; otherwise, <c>false</c>.</value>
        bool IsUnique { get; }

        /// <summary>
        /// Gets a value indicating whether this field is required.
        /// </summary>
        /// <value><c>true</c> if this field is required; otherwise, <c>false</c>.</value>
        bool IsRequired { get; }

        /// <summary>
        /// Gets a value indicating whether this field is hidden.
        /// </summary>
        /// <value><c>true</c> if this field is hidden; otherwise, <c>false</c>.</value>
        bool IsHidden { get; }

        /// <summary>
        /// Gets the mask.
        /// </summary>
        /// <value>The mask.</value>
        string Mask { get; }

        /// <summary>
        /// Gets the possible values.
        /// </summary>
        /// <value>The possible values.</value>
        string PossibleValues { get; }

        /// <summary>
        /// Gets or sets the user data field identifier.
        /// </summary>
        /// <value>The user data field identifier.</value>
        int UserDataFieldID { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the minimum value.
        /// </summary>
        /// <value>The minimum value.</value>
        int? MinValue { get; set; }

        /// <summary>
        /// Gets or sets the maximum value.
        /// </summary>
        /// <value>The maximum value.</value>
        int? MaxValue { get; set; }

        /// <summary>
        /// Gets or sets the default value.
        /// </summary>
        /// <value>The default value.</value>
        string DefaultValue { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        string Description { get; set; }
    }
}
