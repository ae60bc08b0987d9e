namespace Solrovia.Unison.Driver.Node
{
    /// <summary>
    /// A node of the managed node graph as loaded at a given version: its identity, place in the
    /// tree, descriptive details and its configuration object (PropertyData).
    /// </summary>
    public abstract class UnisonNode : IVersionedNodeIdentifier, IUnisonNodeDetail
    {
        public int Pk { get; internal set; }
        public int DeviceFk { get; internal set; }
        public string Name { get; internal set; }
        public string Label { get; internal set; }
        public string Description { get; internal set; }
        public string DesignerGroup { get; internal set; }
        public UnisonNodeInstanceFlags NodeFlags { get; internal set; }
        public bool Enabled { get; internal set; }
        public bool IsDeleted { get; internal set; }

        /// <summary>
        /// Path of pks from the root of the whole tree; a node lies below another when its path
        /// starts with the other's.
        /// </summary>
        public string TreePath { get; internal set; }

        /// <summary>
        /// Null for a node without a parent.
        /// </summary>
        public INodeIdentifier Parent { get; internal set; }

        /// <summary>
        /// Highest version of the node row and its parameter, relation and reference rows.
        /// </summary>
        public long Version { get; internal set; }
        public long CreateVersion { get; internal set; }

        /// <summary>
        /// The configuration object of the node, typed by its node type.
        /// </summary>
        public object PropertyData => GetPropertyData();

        protected abstract object GetPropertyData();

        /// <summary>
        /// Returns this node as UnisonNode&lt;T&gt;; a node whose configuration is a T but that was
        /// created for another (derived) type is copied into a new UnisonNode&lt;T&gt;. Null when
        /// the configuration is not a T.
        /// </summary>
        public UnisonNode<T> CastOrCloneTo<T>()
        {
            if (this is UnisonNode<T> typed) return typed;
            if (!(PropertyData is T propertyData)) return null;

            return new UnisonNode<T>(propertyData)
            {
                Pk = Pk,
                DeviceFk = DeviceFk,
                Name = Name,
                Label = Label,
                Description = Description,
                DesignerGroup = DesignerGroup,
                NodeFlags = NodeFlags,
                Enabled = Enabled,
                IsDeleted = IsDeleted,
                TreePath = TreePath,
                Parent = Parent,
                Version = Version,
                CreateVersion = CreateVersion
            };
        }
    }

    /// <summary>
    /// A node whose configuration is of type T.
    /// </summary>
    public class UnisonNode<T> : UnisonNode
    {
        /// <summary>
        /// Public so the loader can create it for a runtime type through Activator.
        /// </summary>
        public UnisonNode(T propertyData)
        {
            PropertyData = propertyData;
        }

        public new T PropertyData { get; }

        /// <summary>
        /// The runtime type of the configuration, which may derive from T.
        /// </summary>
        public System.Type PropertyDataType => PropertyData?.GetType() ?? typeof(T);

        protected override object GetPropertyData()
        {
            return PropertyData;
        }
    }
}
