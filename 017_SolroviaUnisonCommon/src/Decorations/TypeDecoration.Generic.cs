using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Solrovia.Unison.Common.Decorations
{
    /// <summary>
    /// Typed decoration for a type, starting with a new default TDecoration.
    /// </summary>
    public class TypeDecoration<TDecoration> : TypeDecoration
        where TDecoration : new()
    {
        public TypeDecoration(Type decoratedType)
            : base(decoratedType, new TDecoration())
        { }

        /// <summary>
        /// Gets or sets the decoration.
        /// </summary>
        /// <value>
        /// The decoration.
        /// </value>
        public new TDecoration Decoration
        {
            get => (TDecoration)base.Decoration;
            set => base.Decoration = value;
        }
    }

    /// <summary>
    /// Lets properties be chosen with lambdas instead of strings, so a renamed property fails at
    /// compile time.
    /// </summary>
    public class TypeDecoration<TType, TDecoration> : TypeDecoration<TDecoration>
        where TDecoration : new()
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TypeDecoration&lt;TType, TDecoration&gt;"/> class.
        /// </summary>
        public TypeDecoration() : base(typeof(TType))
        {}

        /// <summary>
        /// Gets the property.
        /// </summary>
        /// <param name="prop">The property.</param>
        /// <returns> </returns>
        public PropertyDecorationRepository Property(Expression<Func<TType, object>> prop)
        {
            // Only the name is used, so this finds the same entry as the string overload.
            var propertyInfo = PropertyHelper.FindProperty(prop);
            return Property(propertyInfo.Name);
        }

        public void RemoveProperty(Expression<Func<TType, object>> prop)
        {
            var propertyInfo = PropertyHelper.FindProperty(prop);
            RemoveProperty(propertyInfo.Name);
        }

        protected bool HasPropertyDecoration(PropertyInfo propertyInfo)
        {
            return HasPropertyDecoration(propertyInfo.Name);
        }
    }
}
