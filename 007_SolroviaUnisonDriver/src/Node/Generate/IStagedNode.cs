/*
 * Describes a node in a staging tree: it links to its Parent, exposes its INodeDetail, and lets
 * callers find or create children of type T and look up children and descendants, most lookups
 * optionally filtered by a predicate on T. Each Set overload picks an INodeDetail property by
 * expression, takes a value and a forced flag, and returns the staged node so calls can be
 * chained.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using Solrovia.Unison.Driver;

namespace Solrovia.Unison.Driver.Node.Generate
{
    public interface IStagedNode
    {
        IStagedNode Parent { get; }
        INodeDetail NodeDetail { get; }
        /// <summary>
        /// Returns an INodeStager rather than a staged node, so the caller then passes property
        /// data to Stage to get the child's IStagedNode.
        /// </summary>
        INodeStager FirstChildOrCreate<T>();
        INodeStager FirstChildOrCreate<T>(Func<T, bool> predicate);
        IEnumerable<IExistingNodeStager<T>> AllChildren<T>();
        IEnumerable<IExistingNodeStager<T>> AllChildren<T>(Func<T, bool> predicate);
        IEnumerable<IStagedNode> FindStagedNodes<T>();
        IEnumerable<IStagedNode> FindStagedNodes<T>(Func<T, bool> predicate);
        IEnumerable<IExistingNodeStager<T>> AllDescendants<T>();
        IStagedNode Set(Expression<Func<INodeDetail, string>> property, string value, bool forced = false);
        IStagedNode Set(Expression<Func<INodeDetail, bool>> property, bool value, bool forced = false);
        IStagedNode Set(Expression<Func<INodeDetail, UnisonNodeInstanceFlags>> property, UnisonNodeInstanceFlags value, bool forced = false);
        /// <summary>
        /// These properties return an IStagedNode, so they can sit inside a call chain.
        /// </summary>
        IStagedNode DoNotCorrectNodeName { get; }
        IStagedNode KeepMyChildren { get;  }
        bool IsNew { get;  }
        void SetImmutable(Expression<Func<INodeDetail, string>> property);
        void SetImmutable(PropertyInfo property);
    }
}
