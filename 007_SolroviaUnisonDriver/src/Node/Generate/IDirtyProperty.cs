using System.Reflection;

namespace Solrovia.Unison.Driver.Node.Generate
{
    /// <summary>
    /// A property that has been changed during a driver generate operation
    /// </summary>
    public interface IDirtyProperty
    {
        /// <summary>
        /// The node the property belongs to
        /// </summary>
        int NodePk { get; }

        /// <summary>
        /// Metadata for the changed property
        /// </summary>
        PropertyInfo PropertyInfo { get; }
    }
}
