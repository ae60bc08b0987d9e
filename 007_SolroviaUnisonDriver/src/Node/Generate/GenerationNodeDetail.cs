using System.Collections.Generic;
using System.Reflection;
using Solrovia.Unison.Common;

namespace Solrovia.Unison.Driver.Node.Generate
{
    internal sealed class GenerationNodeDetail : INodeDetail
    {
        /// <summary>
        /// The parent node detail, can be null for the root.
        /// </summary>
        public GenerationNodeDetail Parent { get; }

        /// <summary>
        /// The existing node in the database this detail can be based on, can be null if the node is new to the system.
        /// </summary>
        public UnisonNode ExistingNode { get; }

        /// <summary>
        /// If not null, this node has been processed. Once processed the node details cannot be edited further.
        /// </summary>
        public Model.Entities.Node ProcessedNode { get; set; }

        /// <summary>
        /// A detail counts as processed once ProcessedNode is assigned; it is never cleared here.
        /// </summary>
        public bool IsProcessed => ProcessedNode != null;

        internal List<PropertyInfo> Immutables { get; }

        /// <summary>
        /// Checks the <see cref="INodeDetail.Name"/> after the <see cref="INodeDetail.Label"/> is set
        /// to ensure it is valid.  If the Label is too long it will adjust the name accordingly.
        /// </summary>
        internal bool ValidateName { get; set; }

        /// <summary>
        /// Determine whether children are not imported and we should not delete them.
        /// </summary>
        internal bool KeepChildren { get; set; }

        internal GenerationNodeDetail(GenerationNodeDetail parent, object configuration, UnisonNode existing)
        {
            Parent = parent;
            ExistingNode = existing;
            ProcessedNode = null;
            // A new node starts with empty strings, so the string Set methods on staged nodes
            // treat it as unset and apply defaults.
            Name = ExistingNode?.Name ?? string.Empty;
            Label = ExistingNode?.Label ?? string.Empty;
            Description = ExistingNode?.Description ?? string.Empty;
            DesignerGroup = ExistingNode?.DesignerGroup ?? string.Empty;
            NodeFlags = ExistingNode?.NodeFlags ?? UnisonNodeInstanceFlags.None;
            // New nodes default to enabled.
            Enabled = ExistingNode?.Enabled ?? true;
            Configuration = configuration;

            Immutables = new List<PropertyInfo>();
            // Name correction is on by default; DoNotCorrectNodeName turns it off.
            ValidateName = true;
            KeepChildren = false;
        }

        public int DeviceFk
        {
            get
            {
                // The existing database row wins over the processed entity when both are present.
                if (ExistingNode != null) return ExistingNode.DeviceFk;
                if (ProcessedNode != null) return ProcessedNode.DeviceFk;
                // Zero means the node has no key yet: it is neither existing nor processed.
                return 0;
            }
        }

        public int Pk
        {
            get
            {
                if (ExistingNode != null) return ExistingNode.Pk;
                if (ProcessedNode != null) return ProcessedNode.Pk;
                return 0;
            }
        }

        /// <summary>
        /// Stays true for a new node until ProcessedNode carries a nonzero key.
        /// </summary>
        public bool IsNew => Pk == 0;

        public object Configuration { get; set; }

        public string Name { get; set; }

        public string Label { get; set; }

        public string Description { get; set; }

        public string DesignerGroup { get; set; }

        public UnisonNodeInstanceFlags NodeFlags { get; set; }

        public bool Enabled { get; set; }

        public int NodeTypePk { get; set; }
    }
}
