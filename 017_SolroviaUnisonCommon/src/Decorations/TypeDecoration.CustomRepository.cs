namespace Solrovia.Unison.Common.Decorations
{
    using System;
    using System.Linq.Expressions;
    using System.Reflection;
    using Solrovia.Unison.Abstractions.Enums;

    /// <summary>
    /// TypeDecoration which uses a custom PropertyDecorationRepository type
    /// </summary>
    /// <typeparam name="TType"></typeparam>
    /// <typeparam name="TDecoration"></typeparam>
    /// <typeparam name="TPropertyDecorationRepository"></typeparam>
    public class TypeDecoration<TType, TDecoration, TPropertyDecorationRepository> : TypeDecoration<TType, TDecoration>
        where TDecoration : new()
        where TPropertyDecorationRepository : PropertyDecorationRepository
    {
        /// <summary>
        /// Returns the type specific PropertyDecorationRepository, using reflection
        /// </summary>
        /// <param name="pInfo"></param>
        /// <returns></returns>
        protected override PropertyDecorationRepository CreatePropertyDecorationRepository(PropertyInfo pInfo)
        {
            // The derived repository type must have a public constructor taking a single
            // PropertyInfo; otherwise Activator throws MissingMethodException when the property is
            // first decorated.
            return (PropertyDecorationRepository)Activator.CreateInstance(typeof(TPropertyDecorationRepository), new object[] { pInfo });
        }

        /// <summary>
        /// The TypeSpecificPropertyDecorationRepository
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public new TPropertyDecorationRepository Property(string propertyName)
        {
            // The cast holds only because CreatePropertyDecorationRepository above builds every
            // repository as TPropertyDecorationRepository.
            return (TPropertyDecorationRepository)base.Property(propertyName);
        }

        /// <summary>
        /// The TypeSpecificPropertyDecorationRepository
        /// </summary>
        /// <param name="prop"></param>
        /// <returns></returns>
        public new TPropertyDecorationRepository Property(Expression<Func<TType, object>> prop)
        {
            // Same cast as the string overload; the expression form resolves to the same
            // repository.
            return (TPropertyDecorationRepository)base.Property(prop);
        }
    }
}
