using Solrovia.Unison.Abstractions.Enums;

namespace Solrovia.Unison.Abstractions.Interfaces
{
    /// <summary>
    /// Field definition; Min and Max stay null when no bound applies.
    /// </summary>
    public interface IUserDataField : INamedEntity
    {
        UserDataFieldType FieldType { get; set; }

        /// <summary>
        /// Is this field unique? (no two people can have the same value in this field)
        /// </summary>
        bool IsUnique { get; set; }
        bool IsHidden { get; set; }
        /// <summary>
        /// InputMask and PossibleValues are raw strings that are not parsed here.
        /// </summary>
        string InputMask { get; set; }
        string PossibleValues { get; set; }
        /// <summary>
        /// Groups the field in the designer.
        /// </summary>
        string DesignerGroup { get; set; }

        /// <summary>
        /// When defined, it is an acceptable user representation of 
        /// this Null / 0 parent won't be rendered in the Dev Studio
        /// as an expander. That is to say, it's expected that all groups 
        /// will be defined as e.g. 0 or Null. Don't define a User Data Group / Tab
        /// on a top level Group.
        /// </summary>
        int? UserDataFieldID { get; set; }
        /// <summary>
        /// Whether or not the field allows input in the main window
        /// </summary>
        bool IsRequired { get; set; }
        /// <summary>
        /// Stored as text whatever the FieldType is.
        /// </summary>
        string DefaultValue { get; set; }
        /// <summary>
        /// Both are nullable ints, so null means unbounded and they only apply to numeric input.
        /// </summary>
        int? MaxValue { get; set; }
        int? MinValue { get; set; }
        string Description { get; set; }
        /// <summary>
        /// Marks fields that belong to the system rather than the customer.
        /// </summary>
        bool IsSystemField { get; set; }
    }
}
