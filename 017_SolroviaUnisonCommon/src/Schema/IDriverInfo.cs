namespace Solrovia.Unison.Common.Schema
{
    using System;

    /// <summary>
    /// Exposes Driver details
    /// </summary>
    public interface IDriverInfo
    {
        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        Guid Id { get; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; }
    }
}
