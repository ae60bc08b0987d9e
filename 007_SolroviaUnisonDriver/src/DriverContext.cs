using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Driver
{
    /// <summary>
    /// Provides access to the current driver context.
    /// </summary>
    public static class DriverContext
    {
        /// <summary>
        /// Gets the instance of <see cref="IDriverContext"/> for the current driver instance.
        /// </summary>
        public static IDriverContext Current { get; internal set; }
    }
}
