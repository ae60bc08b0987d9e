/*
 * Keeps the decorations attached to one property, matched by the exact runtime type of each
 * decoration object. Add and DecorateWith keep at most one entry per type: Add replaces a
 * same-typed entry, and DecorateWith finds or creates one through Add. Remove, GetOrDefault and
 * Has look an entry up. Because matching compares types exactly, a stored subclass of the
 * requested type is never found.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;

namespace Solrovia.Unison.Common.Decorations
{
    public class PropertyDecorationRepository : IDecorationRepository
    {
        #region protected properties
        /// <summary>
        /// The property to which every decoration created by DecorateWith is attached.
        /// </summary>
        protected PropertyInfo PropertyInfo { get; set; }

        protected List<PropertyDecoration> PropertyDecorationListing { get; set; } 
        #endregion

        #region Ctors
        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyDecorationRepository"/> class.
        /// </summary>
        /// <param name="propertyInfo">The property information.</param>
        public PropertyDecorationRepository(PropertyInfo propertyInfo)
        {
            PropertyDecorationListing = new List<PropertyDecoration>();
            PropertyInfo = propertyInfo;
        } 
        #endregion

        public void Add(IDecoration decoration)
        {
            // A null decoration is ignored. It is neither stored nor reported.
            if(decoration == null)
                return;
            // Any IDecoration that is not a PropertyDecoration throws InvalidCastException here,
            // before any existing entry is removed.
            var decorationType = ((PropertyDecoration) decoration).Decoration.GetType();
            // Dropping same-typed entries first keeps one entry per type. For example, adding a
            // second decoration of type X removes the stored X, so the newest one wins.
            PropertyDecorationListing.RemoveAll(c => c.Decoration.GetType() == decorationType);
            PropertyDecorationListing.Add((PropertyDecoration) decoration);
        }

        /// <summary>
        /// Returns the live list itself, so Add or Remove during an enumeration makes that
        /// enumeration throw.
        /// </summary>
        public IEnumerable<PropertyDecoration> PropertyDecorations { get { return PropertyDecorationListing; } }

        IEnumerable<IDecoration> IDecorationRepository.Decorations { get { return PropertyDecorationListing; } }

        public TPropertyDecoration DecorateWith<TPropertyDecoration>() where TPropertyDecoration : new()
        {
            // This lookup uses an exact type match, so a stored subclass of TPropertyDecoration
            // does not count.
            var result = PropertyDecorationListing.FirstOrDefault(c => c.Decoration.GetType() == typeof (TPropertyDecoration));
            if (result == null)
            {
                // Creates and stores a default instance. Repeated calls therefore return the same
                // object, and changes made to it persist in the repository.
                result = new PropertyDecoration(PropertyInfo, new TPropertyDecoration());
                Add(result);
            }
            return (TPropertyDecoration) result.Decoration;
        }

        public TPropertyDecoration DecorateWith<TPropertyDecoration>(Action<TPropertyDecoration> setter) where TPropertyDecoration : new()
        {
            var add = DecorateWith<TPropertyDecoration>();
            // The setter changes the stored instance, whether it was found or just created, so
            // those changes remain in the repository.
            setter(add);
            return add;
        }

        public TPropertyDecoration Remove<TPropertyDecoration>() where TPropertyDecoration : new()
        {
            var result = PropertyDecorationListing.FirstOrDefault(c => c.Decoration.GetType() == typeof (TPropertyDecoration));
            // If nothing of that type is stored, the result is default, which is null for
            // reference types.
            if (result == null)
                return default(TPropertyDecoration);
            
            PropertyDecorationListing.Remove(result);
            return (TPropertyDecoration) result.Decoration;
        }

        public TPropertyDecoration GetOrDefault<TPropertyDecoration>()
        {
            var result = PropertyDecorationListing.FirstOrDefault(c => c.Decoration.GetType() == typeof (TPropertyDecoration));
            // Unlike DecorateWith, this method never creates an entry.
            return result != null ? (TPropertyDecoration) result.Decoration : default(TPropertyDecoration);
        }

        public bool Has(Type propertyDecorationType)
        {
            return PropertyDecorationListing.FirstOrDefault(c => c.Decoration.GetType() == propertyDecorationType) != null;
        }

        public bool Has<TPropertyDecoration>()
        {
            return Has(typeof (TPropertyDecoration));
        }
    }
}
