/*
 * Represents a node that already exists while nodes are being generated. Child lookups are
 * answered from the IUnisonNodeViewRepository, and each match becomes a stager through the shared
 * NodeStage; when nothing matches, a stager for a new child is returned instead. Detail edits use
 * a PropertyInfo resolved from a lambda expression. They only overwrite values that are still
 * empty unless forced, so data already stored for the node is kept. IsNew is always false.
 */
namespace Solrovia.Unison.Driver.Node.Generate
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using Solrovia.Unison.Common;

    internal class ExistingStagedNode : IStagedNode
    {
        private readonly IUnisonNodeViewRepository _existingNodes;
        private readonly NodeStage _stage;
        private readonly GenerationNodeDetail _details;

        internal ExistingStagedNode(NodeStage stage, IUnisonNodeViewRepository existingNodes, IStagedNode parent, GenerationNodeDetail details)
        {
            _stage = stage;
            _existingNodes = existingNodes;
            _details = details;
            Parent = parent;
        }

        internal ExistingStagedNode(NodeStage stage, IUnisonNodeViewRepository existingNodes, GenerationNodeDetail details)
            : this(stage, existingNodes, null, details)
        {
        }

        #region IStagedNode

        public IStagedNode Parent { get; private set; }

        public INodeStager FirstChildOrCreate<T>()
        {
            // Takes the first repository node of type T whose parent matches this node's existing
            // node. If there is no match, the result is a stager that creates a new child under
            // this node.
            var existingChild = _existingNodes.Get<T>().FirstOrDefault(u => u.Parent.Matches(_details.ExistingNode));
            if (existingChild == null)
            {
                return _stage.GetStager(this);
            }
            var retVal = _stage.GetStager(this, existingChild);

            return retVal;
        }

        public INodeStager FirstChildOrCreate<T>(Func<T, bool> predicate)
        {
            // Works like the overload above, but it matches on the parent's Pk and also requires
            // the predicate to hold for the child's property data.
            var existingChild = _existingNodes.Get<T>().FirstOrDefault(u => u.Parent.Matches(_details.ExistingNode.Pk) && predicate(u.PropertyData));
            if (existingChild == null)
            {
                return _stage.GetStager(this);
            }
            var retVal = _stage.GetStager(this, existingChild);

            return retVal;
        }

        public IEnumerable<IExistingNodeStager<T>> AllChildren<T>()
        {
           // ToList creates the stagers once, when the method is called, rather than on every
           // enumeration of the result.
           return _existingNodes.Get<T>().Where(u => u.Parent.Matches(_details.ExistingNode.Pk))
                .Select(n => _stage.GetStager(this, n)).ToList();
        }

        public IEnumerable<IExistingNodeStager<T>> AllChildren<T>(Func<T, bool> predicate)
        {
            return _existingNodes.Get<T>().Where(u => u.Parent.Matches(_details.ExistingNode.Pk) && predicate(u.PropertyData))
                .Select(n => _stage.GetStager(this, n)).ToList();
        }

        public IEnumerable<IExistingNodeStager<T>> AllDescendants<T>()
        {
            // Unlike AllChildren, no parent filter is applied, so every node of type T in the
            // repository gets a stager. The result is lazy, so each enumeration calls GetStager
            // again.
            return _existingNodes.Get<T>()
                .Select(n => _stage.GetStager(this, n));
        }

        public IEnumerable<IStagedNode> FindStagedNodes<T>()
        {
            return _stage.FindStagedNodes<T>(this);
        }

        public IEnumerable<IStagedNode> FindStagedNodes<T>(Func<T, bool> predicate)
        {
            return _stage.FindStagedNodes(this, predicate);
        }

        public INodeDetail NodeDetail
        {
            get { return _details; }
        }

        public bool IsNew
        {
            get { return false; }
        }

        public IStagedNode Set(Expression<Func<INodeDetail, UnisonNodeInstanceFlags>> property, UnisonNodeInstanceFlags value, bool forced = false)
        {
            var propertyInfo = Solrovia.Unison.Common.PropertyHelper.FindProperty(property);
            return Set(propertyInfo, value, forced);
        }

        public IStagedNode DoNotCorrectNodeName
        {
            // This getter has a side effect: reading it turns off name validation on the details
            // and returns this node for chaining.
            get { _details.ValidateName = false; return this; }
        }

        public IStagedNode KeepMyChildren
        {
            // Reading it sets KeepChildren on the details and returns this node for chaining.
            get { _details.KeepChildren = true; return this; }
        }

        public IStagedNode Set(Expression<Func<INodeDetail, string>> property, string value, bool forced = false)
        {
            var propertyInfo = Solrovia.Unison.Common.PropertyHelper.FindProperty(property);
            return Set(propertyInfo, value, forced);
        }

        public IStagedNode Set(Expression<Func<INodeDetail, bool>> property, bool value, bool forced = false)
        {
            var propertyInfo = Solrovia.Unison.Common.PropertyHelper.FindProperty(property);
            return Set(propertyInfo, value, forced);
        }

        /// <summary>
        /// A value is written only when forced is true or the current value is null, an empty
        /// string, or the default of a value type. For example, a bool that is currently true stays
        /// true when false is set without forced, while a flags value that is currently 0 accepts
        /// any new value.
        /// </summary>
        private IStagedNode Set(PropertyInfo propertyInfo, object value, bool forced = false)
        {
            // Is there an existing value populated by the current Node in DB?
            var currentValue = propertyInfo.GetValue(_details);
            if (forced || currentValue == null || string.Empty.Equals(currentValue)
                || (propertyInfo.PropertyType.IsValueType && currentValue.Equals(Activator.CreateInstance(propertyInfo.PropertyType))))
            {
                // only empty values allowed to be set, we want to keep the value
                // which is now in the database.
                propertyInfo.SetValue(_details, value);
            }

            return this;
        }

        public void SetImmutable(Expression<Func<INodeDetail, string>> property)
        {
            var propertyInfo = Solrovia.Unison.Common.PropertyHelper.FindProperty(property);
            SetImmutable(propertyInfo);
        }

        /// <summary>
        /// Adds the property to the detail's Immutables list at most once; a null property is
        /// ignored.
        /// </summary>
        public void SetImmutable(PropertyInfo property)
        {
            if (property == null)
            {
                return;
            }

            if (!_details.Immutables.Contains(property))
            {
                _details.Immutables.Add(property);
            }
        }

        #endregion
    }
}
