/*
 * Decorates a type with one object of its own and keeps one PropertyDecorationRepository per
 * property name, created on demand. Property returns the repository for a name. On the first
 * request it builds one through the overridable CreatePropertyDecorationRepository. RemoveProperty
 * drops a repository, and PropertyNames and PropertyRepositories expose the current keys and
 * repositories.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Solrovia.Unison.Common.Decorations
{
    public class TypeDecoration : DecorationBase
    {
        /// <summary>
        /// Gets or sets the decorated type.
        /// </summary>
        /// <value>
        /// The decorated type.
        /// </value>
        public Type DecoratedType { get; set; }

        protected Dictionary<string, PropertyDecorationRepository> PropertyDecorationRepositories { get; set; }

        /// <summary>
        /// Override this to supply a derived repository. It is called once per property name, on
        /// the first Property call for that name.
        /// </summary>
        protected virtual PropertyDecorationRepository CreatePropertyDecorationRepository(System.Reflection.PropertyInfo pInfo)
        {
            return new PropertyDecorationRepository(pInfo);
        }

        public TypeDecoration(Type decoratedType, object decoration)
            : base(decoration)
        {
            DecoratedType = decoratedType;
            PropertyDecorationRepositories = new Dictionary<string, PropertyDecorationRepository>();
        }

        public PropertyDecorationRepository Property(string propertyName)
        {
            if(!PropertyDecorationRepositories.ContainsKey(propertyName))
            {
                // If the decorated type has no public property with that name, prop is null and
                // the repository is still created and cached with a null PropertyInfo.
                var prop = DecoratedType.GetProperties().FirstOrDefault(p => p.Name == propertyName);
                PropertyDecorationRepositories.Add(propertyName, CreatePropertyDecorationRepository(prop));
            }
            return PropertyDecorationRepositories[propertyName];
        }

        public void RemoveProperty(string propertyName)
        {
            if(PropertyDecorationRepositories.ContainsKey(propertyName))
                PropertyDecorationRepositories.Remove(propertyName);
        }

        public IEnumerable<string> PropertyNames()
        {
            // Returns a live view of the keys, so it reflects later additions and removals.
            return PropertyDecorationRepositories.Keys;
        }

        public IEnumerable<PropertyDecorationRepository> PropertyRepositories()
        {
            return PropertyDecorationRepositories.Values;
        }

        protected bool HasPropertyDecoration(string propertyName)
        {
            return PropertyDecorationRepositories.ContainsKey(propertyName);
        }
    }
}
