using System.Reflection;

namespace Solrovia.Unison.Common.Schema.ProgrammaticWriter
{
    /// <summary>
    ///     Interface allowing the details of a schema entry for a status type to be declared with attributes.
    /// </summary>
    public interface IStatusSchemaWriter
    {
        /// <summary>
        ///     A writer for accessing the <see cref="PropertyInfo"/> of the status property the schema entry is
        ///     representing
        /// </summary>
        PropertyInfo Status { get; }

        /// <summary>
        ///     A reference to the <see cref="IStatusDecoration"/> that can be used to declare the status properties
        /// </summary>
        IStatusDecoration Details { get; }

        /// <summary>
        ///     Makes a declaration that the status being declared represents the same abstraction as the target. This is
        ///     required, for example, where a status bag has been used to cover multiple concepts such as an alarm
        /// </summary>
        /// <param name="target">The <see cref="PropertyInfo"/> representing the status this status is an alias
        /// for</param>
        void AliasFor(PropertyInfo target);

        /// <summary>
        ///     Makes a declaration that the value of a boolean status should be substituted for a different value if
        ///     cached data is required and no value has previously been allocated to the status
        /// </summary>
        /// <param name="defaultValue">The default value to assign to the status</param>
        void DefaultValue(bool defaultValue);

        /// <summary>
        ///     Makes a declaration that the value of an integer status should be substituted for a different value if
        ///     cached data is required and no value has previously been allocated to the status
        /// </summary>
        /// <param name="defaultValue">The default value to assign to the status</param>
        void DefaultValue(int defaultValue);
    }
}
