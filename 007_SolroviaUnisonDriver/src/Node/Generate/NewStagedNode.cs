using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using Solrovia.Unison.Common;

namespace Solrovia.Unison.Driver.Node.Generate
{
    /// <summary>
    /// A staged node for a new node that does not exist in the database yet.
    /// Can still have parents that already exist.
    /// </summary>
    internal class NewStagedNode : IStagedNode
    {
        private readonly NodeStage _stage;
        private readonly GenerationNodeDetail _details;

        public IStagedNode Parent { get; }

        public INodeDetail NodeDetail => _details;
        public bool IsNew => true;

        internal NewStagedNode(NodeStage stage, IStagedNode parent, GenerationNodeDetail details)
        {
            _stage = stage;
            _details = details;
            Parent = parent;
        }

        public INodeStager FirstChildOrCreate<T>()
        {
            // A new node has no existing children to match, so both overloads always stage a fresh
            // child and ignore the type and predicate.
            return _stage.GetStager(this);
        }

        public INodeStager FirstChildOrCreate<T>(Func<T, bool> predicate)
        {
            return _stage.GetStager(this);
        }

        public IEnumerable<IExistingNodeStager<T>> AllChildren<T>()
        {
            // A new node has no children in the database, so this is always empty.
            return new List<IExistingNodeStager<T>>();
        }

        public IEnumerable<IExistingNodeStager<T>> AllChildren<T>(Func<T, bool> predicate)
        {
            return new List<IExistingNodeStager<T>>();
        }

        public IEnumerable<IStagedNode> FindStagedNodes<T>()
        {
            // Only staged children are searched, since nothing under a new node exists yet.
            return _stage.FindStagedNodes<T>(this);
        }

        public IEnumerable<IStagedNode> FindStagedNodes<T>(Func<T, bool> predicate)
        {
            return _stage.FindStagedNodes(this, predicate);
        }

        public IStagedNode Set(Expression<Func<INodeDetail, UnisonNodeInstanceFlags>> property,
            UnisonNodeInstanceFlags value, bool forced = false)
        {
            var info = PropertyHelper.FindProperty(property);
            return Set(info, value, forced);
        }

        /// <summary>
        /// Sets the <paramref name="property"/> to the given <paramref name="value"/>
        /// </summary>
        /// <param name="property">An expression resolving the property to set.</param>
        /// <param name="value">The value to set the property to.</param>
        /// <param name="forced">Set to true to overwrite imported data, false to default value only if not already set.</param>
        public IStagedNode Set(Expression<Func<INodeDetail, string>> property, string value, bool forced = false)
        {
            var info = PropertyHelper.FindProperty(property);
            return Set(info, value, forced);
        }

        public IStagedNode Set(Expression<Func<INodeDetail, bool>> property, bool value, bool forced = false)
        {
            var info = PropertyHelper.FindProperty(property);
            return Set(info, value, forced);
        }

        private IStagedNode Set(PropertyInfo propertyInfo, object value, bool forced = false)
        {
            // Only string properties can count as already set here; a flags or bool value reads as
            // null, so it is always overwritten.
            var originalString = propertyInfo.GetValue(NodeDetail) as string;
            // Without forced, a value is only written when the current string is null or empty.
            if (forced || string.IsNullOrEmpty(originalString))
                propertyInfo.SetValue(NodeDetail, value);
            return this;
        }
        
        public IStagedNode DoNotCorrectNodeName
        {
            get
            {
                // The getter changes the detail and returns this, so it can be chained.
                _details.ValidateName = false;
                return this;
            }
        }

        public IStagedNode KeepMyChildren
        {
            get
            {
                _details.KeepChildren = true;
                return this;
            }
        }

        public IEnumerable<IExistingNodeStager<T>> AllDescendants<T>()
        {
            // Always empty for the same reason as AllChildren.
            return new List<IExistingNodeStager<T>>();
        }

        /// <summary>
        /// This does nothing; Immutables on the detail is left unchanged.
        /// </summary>
        public void SetImmutable(Expression<Func<INodeDetail, string>> property)
        {
            // Doesn't matter when we configure this, validation is performed at generate
        }

        public void SetImmutable(PropertyInfo property)
        {
            // Doesn't matter when we configure this, validation is performed at generate
        }
    }
}
