namespace Solrovia.Unison.Common.Schema
{
    /// <summary>
    /// The IDriverSchemaBuilder interface.
    /// </summary>
    public interface IDriverSchemaBuilder
    {
        /// <summary>
        /// Builds using the specified schema writer.
        /// </summary>
        /// <param name="writer">The schema writer.</param>
        void Build(IDriverSchemaWriter writer);
    }
}
