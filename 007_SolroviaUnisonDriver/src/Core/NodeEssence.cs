using Solrovia.Unison.Model.Entities;
using System;
using System.Linq;

namespace Solrovia.Unison.Driver.Core
{
    using Node = Solrovia.Unison.Model.Entities.Node;
    internal class NodeEssence : INodeEssence
    {
        public int Pk { get; set; }
        public int NodeTypePk { get; set; }
        public string TreePath { get; set; }
        public bool Enabled { get; set; }
        public bool IsDeleted { get; set; }
        public bool Init { get; set; }
        public long Version { get; set; }

        public NodeEssence(int pk, int nodeTypePk, string treePath, bool isEnabled, bool isDeleted, bool init, long version)
        {
            Pk = pk;
            NodeTypePk = nodeTypePk;
            TreePath = treePath;
            Enabled = isEnabled;
            IsDeleted = isDeleted;
            Init = init;
            Version = version;
        }

        /// <summary>
        /// return 1: x is the deeper
        /// return -1: y is the deeper
        /// return 0: x and y are same deep
        /// </summary>
        public static int Compare(NodeEssence x, NodeEssence y)
        {
            // Compares tree paths segment by segment as integers, so "/1/10/" sorts after "/1/2/".
            // When one path is a prefix of the other, the shorter path comes first. For example,
            // "/1/" against "/1/2/" gives -1.
            int[] xTreePathArray = x.TreePathToArray();
            int[] yTreePathArray = y.TreePathToArray();
            int index = 0;
            while (xTreePathArray.Length > index && yTreePathArray.Length > index)
            {
                if (xTreePathArray[index] < yTreePathArray[index])
                {
                    return -1;
                }
                else if (xTreePathArray[index] > yTreePathArray[index])
                {
                    return 1;
                }
                index++;
            }

            // reach the end of xTreePathArray
            if (xTreePathArray.Length == index && yTreePathArray.Length > index)
            {
                return -1;
            }
            // reach the end of yTreePathArray
            else if (yTreePathArray.Length == index && xTreePathArray.Length > index)
            {
                return 1;
            }

            // both xTreePathArray and yTreePathArray are same deep
            return 0;
        }
    }

    internal static class NodeEssenceExtentions
    {
        public static NodeEssence ExtractEssence(this Node node)
        {
            return new NodeEssence(node.Pk, node.NodeTypeFk, node.TreePath, node.Enabled, node.IsDeleted, node.Init, node.Version);
        }

        /// <summary>
        /// The trailing '/' is trimmed so "/1/2/" becomes [1, 2]. Every segment must parse as an
        /// int, or int.Parse throws.
        /// </summary>
        public static int[] TreePathToArray(this INodeEssence nodeEssence)
        {
            // When the node is the root node, its TreePath = "/". Typically, TreePathToArray. Split method will return "empty" array. It will cause wrong comparision
            // between two nodes' tree path. For example, /1/2/ and /1/
            // We will trim the last '/'.
            return nodeEssence.TreePath.TrimEnd('/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
        }
    }
}
