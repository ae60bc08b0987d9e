/*
 * Describes a node type: its id, name, flags, category, designer group, page URL, icon and the
 * types it can be created from manually. IsRoot and IsFolder combine an explicit setting with the
 * matching bit of Flags. Name, PPageUrl and Icon each clear a default marker when set.
 * BuildDefaultFromType writes the backing fields directly, so its result's internal IsDefault
 * properties report which of these were never overridden.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Schema.Properties;

namespace Solrovia.Unison.Common.Schema.Decoration
{

    public class NodeTypeDecoration : INodeTypeDecoration
    {
        private bool _isRoot;
        private bool _isFolder;

        public NodeTypeDecoration()
        {
            ManualCreateFromTypes = new List<Type>();
        }

        public int NodeTypeId { get; set; }

        /// <summary>
        /// True when set explicitly or when Flags contains Root. Setting false does not clear the
        /// flag, so the property reads true while the bit remains; IsFolder works the same way with
        /// Folder.
        /// </summary>
        public bool IsRoot
        {
            get
            {
                return _isRoot || Flags.HasFlag(NodeTypeFlags.Root);
            }

            set { _isRoot = value; }
        }

        public bool IsFolder
        {
            get
            {
                return _isFolder || Flags.HasFlag(NodeTypeFlags.Folder);
            }
            set { _isFolder = value; }
        }

        public NodeTypeCategory Category { get; set; }

        public bool IsInput { get; set; }

        public bool IsOutput { get; set; }

        public string DesignerGroup { get; set; }

        /// <summary>
        /// Reads the first entry of ManualCreateFromTypes. Setting it appends to the list rather
        /// than replacing, and a null value is ignored.
        /// </summary>
        public Type ManualCreateFrom
        {
            get { return ManualCreateFromTypes.FirstOrDefault(); }
            set
            {
                if(value != null)
                    ManualCreateFromTypes.Add(value);
            }
        }

        public List<Type> ManualCreateFromTypes { get; set; }

        private string _name;
        public string Name
        {
            get { return _name; }
            // Any assignment, even of the same text, marks the name as no longer default; PPageUrl
            // behaves the same way.
            set
            {
                _name = value; 
                _isDefaultName = false;
            }
        }
        
        public NodeTypeFlags Flags { get; set; }

        public bool EnableDisarmAll { get; set; }
        
        private string _pPageUrl;
        public string PPageUrl
        {
            get { return _pPageUrl; }
            set
            {
                _pPageUrl = value; 
                _isDefaultPPageUrl = false;
            }
        }

        private Bitmap _icon = Resources.ImageDefaultNode;
        public Bitmap Icon
        {
            get { return _icon; }
            // Disposes the previous bitmap, which starts as the default node image, before taking
            // the new one, and marks the icon as no longer default.
            set
            {
                if(_icon != null)
                    _icon.Dispose();

                _icon = value;
                _isDefaultIcon = false;
            }
        }

        public bool IsBulkUpdatable { get; set; }

        /// <summary>
        /// These markers are false for an instance built with the plain constructor; only
        /// BuildDefaultFromType sets them true.
        /// </summary>
        internal bool IsDefaultName { get { return _isDefaultName; } }
        private bool _isDefaultName;

        internal bool IsDefaultIcon { get { return _isDefaultIcon; } }
        private bool _isDefaultIcon;

        internal bool IsDefaultPPageUrl { get { return _isDefaultPPageUrl; } }
        private bool _isDefaultPPageUrl;

        /// <summary>
        /// For a type named Door, the result has Name Door, PPageUrl usePPage, all three IsDefault
        /// markers true, no flags, category None and designer group text None. Assigning
        /// ManualCreateFrom null in the initializer adds nothing, so the list starts empty.
        /// </summary>
        internal static NodeTypeDecoration BuildDefaultFromType(Type type)
        {
            return new NodeTypeDecoration
            {
                _isDefaultName = true, _isDefaultIcon = true, _isDefaultPPageUrl = true,
                _name = type.Name, _pPageUrl = "usePPage",
                NodeTypeId = HashCode.GetHashCode(type), Flags = NodeTypeFlags.None,
                Category = NodeTypeCategory.None,
                DesignerGroup = NodeTypeCategory.None.ToString(),
                ManualCreateFromTypes = new List<Type>(), ManualCreateFrom = null
            };
        }
    }
}
