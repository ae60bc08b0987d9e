using System;

namespace Solrovia.Unison.Driver.Node
{
    /// <summary>
    /// Provider of a dynamic unstructured feed of data available for use with any registered node type
    /// </summary>
    public interface INodeDataProvider
    {
        /// <summary>
        /// Data can be keyed by string or by Enum; both forms appear here for each operation.
        /// </summary>
        string Get(string dataKey);
        string Get(Enum dataKey);
        T GetAs<T>(string dataKey);
        T GetAs<T>(Enum dataKey);
        void Set(string dataKey, string value);
        void Set(Enum dataKey, string value);
        void SetAs<T>(string dataKey, T value);
        void SetAs<T>(Enum dataKey, T value);
        void Delete(string dataKey);
        void Delete(Enum dataKey);
    }
}
