using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Solrovia.Unison.Common.Decorations
{
    /// <summary>
    /// Typed view of the decoration. Because the property is hidden with new and not overridden,
    /// code working through the base type gets the untyped object.
    /// </summary>
    public class PropertyDecoration<TPropertyDecoration>  : PropertyDecoration
    {
        public new TPropertyDecoration Decoration
        {
            get => (TPropertyDecoration) base.Decoration;
            set => base.Decoration = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyDecoration&lt;TPropertyDecoration&gt;"/> class.
        /// </summary>
        /// <param name="propertyInfo">The property information.</param>
        /// <param name="decoration">The decoration.</param>
        public PropertyDecoration(PropertyInfo propertyInfo, TPropertyDecoration decoration)
            : base(propertyInfo, decoration)
        {}
    }

    /// <summary>
    /// Picks the property with a lambda and starts it with a new default decoration.
    /// </summary>
    public class PropertyDecoration<TPropertyClass, TPropertyDecoration> : PropertyDecoration<TPropertyDecoration>
        where TPropertyDecoration : new()
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyDecoration&lt;TPropertyClass, TPropertyDecoration&gt;"/> class.
        /// </summary>
        /// <param name="prop">The property.</param>
        public PropertyDecoration(Expression<Func<TPropertyClass, object>> prop)
            : base(PropertyHelper.FindProperty(prop), new TPropertyDecoration())
        {}
    }
}
