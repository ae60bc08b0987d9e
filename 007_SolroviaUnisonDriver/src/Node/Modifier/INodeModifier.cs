/*
 * Builders for changing a node, in untyped and typed forms: they expose detail editors, deletion
 * and dirty marks, a name-correction opt-out and reparenting, and end with Commit, which returns a
 * versioned node identifier. The marks are properties that return the modifier, so they chain
 * before Commit.
 */
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core;
using System.Data.SqlClient;
using System.Linq.Expressions;
using Autofac;
using Solrovia.Unison.Data.Context;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Driver.Node.Modifier
{
    /// <summary>
    /// The handler receives a node primary key and a long version.
    /// </summary>
    internal delegate void NodeModifiedHandler(int nodePK,long version);

    public interface INodeModifier
    {
        INodeDetailModifier Details { get; }
        /// <summary>
        /// The untyped form takes configuration as a plain object, while INodeModifier&lt;T&gt;
        /// edits it field by field through Properties.
        /// </summary>
        INodeModifier SetPropertyData(object config);
        INodeModifier DoNotCorrectNodeName { get; }
        INodeModifier MarkDeleted { get; }
        INodeModifier MarkDirty { get; }
        INodeModifier ChangeParent(INodeIdentifier parentNode);
        IVersionedNodeIdentifier Commit();
    }
    public interface INodeModifier<T>
    {
        INodeDetailModifier<T> Details { get; }
        INodeConfigurationModifier<T> Properties { get; }
        INodeModifier<T> DoNotCorrectNodeName { get; }
        INodeModifier<T> MarkDeleted { get; }
        INodeModifier<T> MarkDirty { get; }
        INodeModifier<T> ChangeParent(INodeIdentifier parentNode);
        IVersionedNodeIdentifier Commit();
    }
}
