namespace Solrovia.Unison.Driver.Node.Generate
{
    /// <summary>
    /// A builder for staging a generated value on an existing node
    /// </summary>
    /// <typeparam name="T">Type of value of the node being manipulated</typeparam>
    public interface IExistingNodeStager<T> : INodeStager
    {
        /// <summary>
        /// The object containing the property data for the property to generate
        /// </summary>
        T PropertyData { get; }

        /// <summary>
        /// Complete changes to the staged instance and return it to the caller
        /// </summary>
        IStagedNode Stage();
    }
}
