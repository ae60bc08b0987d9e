using System;
using System.Linq;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.Node
{
    /// <summary>
    /// Gives access to the NodeData rows (name/value pairs) of a node.
    /// </summary>
    internal class NodeDataProviderFactory : INodeDataProviderFactory
    {
        private readonly IUnisonDataContextFactory _dbFactory;

        public NodeDataProviderFactory(IUnisonDataContextFactory dbFactory)
        {
            _dbFactory = dbFactory;
        }

        public INodeDataProvider For(INodeIdentifier node)
        {
            return new NodeDataProvider(_dbFactory, node.Pk);
        }
    }

    /// <summary>
    /// Reads and writes the live NodeData rows of one node; each call uses its own data context.
    /// An Enum key stands for its name; GetAs/SetAs serialise the value as XML.
    /// </summary>
    internal class NodeDataProvider : INodeDataProvider
    {
        private readonly IUnisonDataContextFactory _dbFactory;
        private readonly int _nodePk;

        public NodeDataProvider(IUnisonDataContextFactory dbFactory, int nodePk)
        {
            _dbFactory = dbFactory;
            _nodePk = nodePk;
        }

        /// <summary>
        /// Null when the node has no such data.
        /// </summary>
        public string Get(string dataKey)
        {
            using (var context = _dbFactory.NewContext())
            {
                return context.NodeDatas.Where(d => d.Node_fk == _nodePk && !d.IsDeleted && d.Name == dataKey)
                              .Select(d => d.Value)
                              .FirstOrDefault();
            }
        }

        public string Get(Enum dataKey) => Get(dataKey.ToString());

        public T GetAs<T>(string dataKey)
        {
            var value = Get(dataKey);
            return value == null ? default(T) : SerializationTools.DeserializeString<T>(value);
        }

        public T GetAs<T>(Enum dataKey) => GetAs<T>(dataKey.ToString());

        /// <summary>
        /// Creates the row the first time a key is set.
        /// </summary>
        public void Set(string dataKey, string value)
        {
            using (var context = _dbFactory.NewContext())
            {
                var data = context.NodeDatas.FirstOrDefault(d => d.Node_fk == _nodePk && !d.IsDeleted && d.Name == dataKey);
                if (data == null)
                {
                    data = new NodeData { Node_fk = _nodePk, Name = dataKey };
                    context.NodeDatas.Add(data);
                }

                data.Value = value;
                context.SaveChanges();
            }
        }

        public void Set(Enum dataKey, string value) => Set(dataKey.ToString(), value);

        public void SetAs<T>(string dataKey, T value) => Set(dataKey, SerializationTools.SerializeObject(value));

        public void SetAs<T>(Enum dataKey, T value) => SetAs(dataKey.ToString(), value);

        /// <summary>
        /// Marks the live rows of the key deleted.
        /// </summary>
        public void Delete(string dataKey)
        {
            using (var context = _dbFactory.NewContext())
            {
                foreach (var data in context.NodeDatas.Where(d => d.Node_fk == _nodePk && !d.IsDeleted && d.Name == dataKey).ToList())
                {
                    data.IsDeleted = true;
                }

                context.SaveChanges();
            }
        }

        public void Delete(Enum dataKey) => Delete(dataKey.ToString());
    }
}
