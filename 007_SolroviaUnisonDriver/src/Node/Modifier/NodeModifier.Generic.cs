/*
 * Adds a typed layer over NodeModifier that records edits to a node whose configuration type is T.
 * Detail edits go to SetDetailProperty. Configuration edits are stored as PropertyInfo-to-value
 * pairs in PropertyDataListing. The fluent members return this object, so calls can be chained
 * before Commit. When T is an interface, property lookups are redirected to the concrete
 * ConfigurationType. A reflective deep clone copies property data, including arrays and lists.
 */
namespace Solrovia.Unison.Driver.Node.Modifier
{
    using System;
    using System.Collections;
    using System.Linq.Expressions;
    using System.Reflection;
    using Solrovia.Unison.Driver.IdResolvers;
    using Solrovia.Unison.Driver.Loading;
    using Solrovia.Unison.Model.Interfaces;

    internal class NodeModifier<T> : NodeModifier, INodeModifier<T>, INodeDetailModifier<T>, INodeConfigurationModifier<T>
    {
        internal NodeModifier(IUnisonDataContextFactory unisonDataContextFactory, IUnisonTypeResolver unisonNodeTypeResolver,
            IIdResolver scheduleIdResolver, IIdResolver cardProfileIdResolver, int nodePk, int parentPk)
            : base(unisonDataContextFactory, unisonNodeTypeResolver, scheduleIdResolver, cardProfileIdResolver, nodePk, parentPk)
        {
            // Defaults to T itself; ForceUnderlyingConfigurationType can replace it with a type
            // derived from T.
            ConfigurationType = typeof(T);
        }

        #region Clone Properties
        private UnisonNode<T> DeepClone(UnisonNode<T> source)
        {
            // Copies Description, DesignerGroup, Label and Name as they are, and deep-clones only
            // the property data.
            return new UnisonNode<T>((T)CloneObject(source.PropertyData))
            {
                Description = source.Description,
                DesignerGroup = source.DesignerGroup,
                Label = source.Label,
                Name = source.Name
            };
        }

        /// <summary>
        /// Copies an object through reflection. Arrays are cloned, and one-dimensional arrays have
        /// each element replaced by its clone. Other objects are created with
        /// Activator.CreateInstance, and each writable, non-indexer property is copied: value
        /// types, enums and strings directly, other objects recursively. List items are then
        /// re-added as clones. objSource must not be null, because GetType is called on it.
        /// </summary>
        public object CloneObject(object objSource)
        {
            // Get the type of source object and create a new instance of that type
            Type typeSource = objSource.GetType();
            Array sourceArray = objSource as Array;
            if (sourceArray != null)
            {
                // Array.Clone makes a shallow copy with the same length and bounds, so the loop
                // only has to replace the elements.
                Array targetArray = (Array)sourceArray.Clone();
                if (sourceArray.Rank == 1)
                {
                    // Running from the lower bound to the upper bound handles arrays whose lower
                    // bound is not zero. Arrays with more than one dimension stay shallow copies.
                    for (int i = sourceArray.GetLowerBound(0); i <= sourceArray.GetUpperBound(0); i++)
                    {
                        targetArray.SetValue(CloneValue(sourceArray.GetValue(i)), i);
                    }
                }
                return targetArray;
            }
            // The type needs a public parameterless constructor; Activator.CreateInstance throws
            // for types that lack one.
            object objTarget = Activator.CreateInstance(typeSource);
            // Get all the properties of source object type
            PropertyInfo[] propertyInfo = typeSource.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
            // Iterate through the source properties and set the values in the target property.
            foreach (PropertyInfo property in propertyInfo)
            {
                // Check whether property can be written to
                if (!property.CanWrite || property.GetIndexParameters().Length > 0)
                {
                    // Read-only properties are skipped, and so are indexers, whose getters would
                    // need index arguments.
                    continue;
                }
                //check whether property type is value type, enum or string type
                if (property.PropertyType.IsValueType || property.PropertyType.IsEnum || property.PropertyType.Equals(typeof(string)))
                {
                    property.SetValue(objTarget, property.GetValue(objSource, null), null);
                }
                // else property type is object/complex types, so need to recursively call this method until the end of the tree is reached
                else
                {
                    object objPropertyValue = property.GetValue(objSource, null);
                    if (objPropertyValue == null)
                    {
                        // A null reference stays null in the copy instead of being cloned.
                        property.SetValue(objTarget, null, null);
                    }
                    else
                    {
                        property.SetValue(objTarget, CloneObject(objPropertyValue), null);
                    }
                }
            }
            // Runs after the property pass; for example, a List<string> with two items only has
            // Capacity copied by that pass, and then both strings are added back here. The cast
            // below holds because objTarget has the same type as the source.
            IList sourceList = objSource as IList;
            if (sourceList != null)
            {
                IList targetList = (IList)objTarget;
                foreach (object item in sourceList)
                {
                    targetList.Add(CloneValue(item));
                }
            }
            return objTarget;
        }

        private object CloneValue(object value)
        {
            // Nulls, value types and strings are returned unchanged rather than passed into
            // CloneObject.
            if (value == null || value.GetType().IsValueType || value is string)
            {
                return value;
            }
            return CloneObject(value);
        }

        #endregion

        public void ForceUnderlyingConfigurationType(Type requestedType)
        {
            // If T is an interface, a class that implements it is accepted. An unrelated type
            // throws ArgumentException and leaves ConfigurationType as it was.
            if (!typeof(T).IsAssignableFrom(requestedType))
            {
                throw new ArgumentException("Generic type must be assignable from the underlying Configuration type");
            }
            ConfigurationType = requestedType;
        }

        public INodeDetailModifier<T> Set(Expression<Func<IEditableUnisonNodeDetail, int>> prop, int value)
        {
            SetDetailProperty(Solrovia.Unison.Common.PropertyHelper.FindProperty(prop), value);
            return this;
        }

        public INodeDetailModifier<T> Set(Expression<Func<IEditableUnisonNodeDetail, UnisonNodeInstanceFlags>> prop, UnisonNodeInstanceFlags value)
        {
            SetDetailProperty(Solrovia.Unison.Common.PropertyHelper.FindProperty(prop), value);
            return this;
        }

        public INodeDetailModifier<T> Set(Expression<Func<IEditableUnisonNodeDetail, string>> prop, string value)
        {
            SetDetailProperty(Solrovia.Unison.Common.PropertyHelper.FindProperty(prop), value);
            return this;
        }

        #region INodeModifier<T> Implementation

        INodeDetailModifier<T> INodeModifier<T>.Details
        {
            get { return this; }
        }

        INodeConfigurationModifier<T> INodeModifier<T>.Properties
        {
            get { return this; }
        }

        INodeModifier<T> INodeModifier<T>.DoNotCorrectNodeName
        {
            // This getter has a side effect: reading it turns off node-name validation and returns
            // this modifier for chaining.
            get { ValidateNodeName = false; return this; }
        }

        INodeModifier<T> INodeModifier<T>.MarkDeleted
        {
            // Reading it sets IsDeleted and returns this modifier; the same pattern sets IsDirty
            // in MarkDirty.
            get { IsDeleted = true; return this; }
        }

        INodeModifier<T> INodeModifier<T>.MarkDirty
        {
            get { IsDirty = true; return this; }
        }

        INodeModifier<T> INodeModifier<T>.ChangeParent(INodeIdentifier parentNode)
        {
            NewParentNode = parentNode;
            return this;
        }

        IVersionedNodeIdentifier INodeModifier<T>.Commit()
        {
            return DoCommit();
        }

        #endregion

        #region INodeConfigurationModifier<T> Implementation

        private void SetConfiguration(PropertyInfo pInfo, object value)
        {
            // An earlier value for the same property is overwritten, so the last Set call for a
            // property wins.
            if (PropertyDataListing.ContainsKey(pInfo))
            {
                PropertyDataListing[pInfo] = value;
            }
            else
            {
                PropertyDataListing.Add(pInfo, value);
            }
        }

        private PropertyInfo FindProperty(LambdaExpression propExpression)
        {
            // For an interface T, the lambda names the interface's property. It is swapped for the
            // property with the same name on ConfigurationType, so the stored key belongs to the
            // concrete type. GetProperty returns null if that type has no such property.
            if (typeof(T).IsInterface)
            {
                var property = Solrovia.Unison.Common.PropertyHelper.FindProperty(propExpression);
                return ConfigurationType.GetProperty(property.Name);
            }
            return Solrovia.Unison.Common.PropertyHelper.FindProperty(propExpression);
        }

        public INodeConfigurationModifier<T> Set(Expression<Func<T, int>> prop, int value)
        {
            SetConfiguration(FindProperty(prop), value);
            return this;
        }

        public INodeConfigurationModifier<T> Set(Expression<Func<T, string>> prop, string value)
        {
            SetConfiguration(FindProperty(prop), value);
            return this;
        }

        public INodeConfigurationModifier<T> Set(Expression<Func<T, bool>> prop, bool value)
        {
            SetConfiguration(FindProperty(prop), value);
            return this;
        }

        public INodeConfigurationModifier<T> Set(Expression<Func<T, DateTime>> prop, DateTime value)
        {
            SetConfiguration(FindProperty(prop), value);
            return this;
        }

        public INodeConfigurationModifier<T> SetObject(Expression<Func<T, object>> prop, object value)
        {
            SetConfiguration(FindProperty(prop), value);
            return this;
        }

        public INodeConfigurationModifier<T> CopyFrom(T configuration)
        {
            // Provide a direct route to set the different type of Configuration before the value is 
            // loaded.
            ((INodeModifier)this).SetPropertyData(configuration);
            return this;
        }

        #endregion
    }
}
