/*
 * Keeps a registry of user-data field decorations, each paired with the property it describes.
 * Every typed overload takes a lambda that selects a property and reduces it to its base-declared
 * PropertyInfo. It searches the registry through the untyped lookup and casts the match to the
 * decoration type for that property type. When nothing matches and createIfNotExist is set, it
 * creates the decoration, names it, assigns its ID and registers it. Callers can therefore fetch
 * the same decoration repeatedly and change its settings in place, and later read every registered
 * pair through Decorations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Abstractions.Enums;
using System.Linq.Expressions;
using Solrovia.Unison.Common.Decorations;
using System.Reflection;

namespace Solrovia.Unison.Common.Schema.Decoration
{
    public class UserDataFieldRepository
    {
        /// <summary>
        /// Insertion order is kept, and lookups scan it from the start, so the earliest matching
        /// entry always wins.
        /// </summary>
        private List<PropertyDecoration<IUserDataFieldDecoration>> _decorations = new List<PropertyDecoration<IUserDataFieldDecoration>>();

        public IEnumerable<PropertyDecoration<IUserDataFieldDecoration>> Decorations
        {
            get { return _decorations; }
        }

        /// <summary>
        /// Reducing the property to its base declaration lets a property seen through a derived
        /// type find the decoration registered through the base type; returns null when no entry
        /// matches.
        /// </summary>
        public IUserDataFieldDecoration GetUserDataDecoration(PropertyInfo userDataPInfo)
        {
            PropertyInfo bPInfo = PropertyHelper.ToBasePropertyInfo(userDataPInfo);
            PropertyDecoration<IUserDataFieldDecoration> existingDecoration = _decorations.FirstOrDefault(d => PropertyHelper.IsEquivalent(d.PropertyInfo, bPInfo));
            if (existingDecoration != null)
            {
                return existingDecoration.Decoration;
            }
            return null;
        }

        /// <summary>
        /// If the property already has a decoration of another type, the cast yields null; with
        /// createIfNotExist a second entry is then added for the same property, but untyped lookups
        /// keep returning the first one.
        /// </summary>
        public StringUserDataFieldDecoration GetUserDataDecoration<T>(Expression<Func<T, string>> property, bool createIfNotExist)
        {
            PropertyInfo pInfo = PropertyHelper.ToBasePropertyInfo(PropertyHelper.FindProperty(property));
            StringUserDataFieldDecoration decoration = GetUserDataDecoration(pInfo) as StringUserDataFieldDecoration;
            // Without createIfNotExist a missing decoration returns null, so nothing is registered
            // by a plain query.
            if (decoration == null && createIfNotExist)
            {
                decoration = new StringUserDataFieldDecoration();
                PrepareNewDataFieldDecoration(decoration, pInfo);
                
                PropertyDecoration<IUserDataFieldDecoration> pd = new PropertyDecoration<IUserDataFieldDecoration>(pInfo, decoration);
                _decorations.Add(pd);
            }
            return decoration;
        }

        public BooleanUserDataFieldDecoration GetUserDataDecoration<T>(Expression<Func<T, bool>> property, bool createIfNotExist)
        {
            PropertyInfo pInfo = PropertyHelper.ToBasePropertyInfo(PropertyHelper.FindProperty(property));
            BooleanUserDataFieldDecoration decoration = GetUserDataDecoration(pInfo) as BooleanUserDataFieldDecoration;
            if (decoration == null && createIfNotExist)
            {
                decoration = new BooleanUserDataFieldDecoration();
                PrepareNewDataFieldDecoration(decoration, pInfo);

                PropertyDecoration<IUserDataFieldDecoration> pd = new PropertyDecoration<IUserDataFieldDecoration>(pInfo, decoration);
                _decorations.Add(pd);
            }
            return decoration;
        }

        public IntUserDataFieldDecoration GetUserDataDecoration<T>(Expression<Func<T, int>> property, bool createIfNotExist)
        {
            PropertyInfo pInfo = PropertyHelper.ToBasePropertyInfo(PropertyHelper.FindProperty(property));
            IntUserDataFieldDecoration decoration = GetUserDataDecoration(pInfo) as IntUserDataFieldDecoration;
            if (decoration == null && createIfNotExist)
            {
                decoration = new IntUserDataFieldDecoration();
                PrepareNewDataFieldDecoration(decoration, pInfo);

                PropertyDecoration<IUserDataFieldDecoration> pd = new PropertyDecoration<IUserDataFieldDecoration>(pInfo, decoration);
                _decorations.Add(pd);
            }
            return decoration;
        }

        /// <summary>
        /// Nullable and plain int properties share IntUserDataFieldDecoration, so either kind of
        /// property gets the same decoration type.
        /// </summary>
        public IntUserDataFieldDecoration GetUserDataDecoration<T>(Expression<Func<T, int?>> property, bool createIfNotExist)
        {
            PropertyInfo pInfo = PropertyHelper.ToBasePropertyInfo(PropertyHelper.FindProperty(property));
            IntUserDataFieldDecoration decoration = GetUserDataDecoration(pInfo) as IntUserDataFieldDecoration;
            if (decoration == null && createIfNotExist)
            {
                decoration = new IntUserDataFieldDecoration();
                PrepareNewDataFieldDecoration(decoration, pInfo);

                PropertyDecoration<IUserDataFieldDecoration> pd = new PropertyDecoration<IUserDataFieldDecoration>(pInfo, decoration);
                _decorations.Add(pd);
            }
            return decoration;
        }

        /// <summary>
        /// ForceUpdateSettings properties get their own decoration type.
        /// </summary>
        public ForceUpdateUserDataFieldDecoration GetUserDataDecoration<T>(Expression<Func<T, ForceUpdateSettings>> property, bool createIfNotExist)
        {
            PropertyInfo pInfo = PropertyHelper.ToBasePropertyInfo(PropertyHelper.FindProperty(property));
            ForceUpdateUserDataFieldDecoration decoration = GetUserDataDecoration(pInfo) as ForceUpdateUserDataFieldDecoration;
            if (decoration == null && createIfNotExist)
            {
                decoration = new ForceUpdateUserDataFieldDecoration();
                PrepareNewDataFieldDecoration(decoration, pInfo);

                PropertyDecoration<IUserDataFieldDecoration> pd = new PropertyDecoration<IUserDataFieldDecoration>(pInfo, decoration);
                _decorations.Add(pd);
            }
            return decoration;
        }

        /// <summary>
        /// T cannot be inferred from the lambda alone, so callers supply both type arguments, for
        /// example GetUserDataDecoration&lt;Device, Mode&gt;(d =&gt; d.Mode, true). A decoration
        /// registered under a different TEnum fails the cast and is treated like a missing one.
        /// </summary>
        public EnumUserDataFieldDecoration<TEnum> GetUserDataDecoration<T, TEnum>(Expression<Func<T, TEnum>> property, bool createIfNotExist) where TEnum : struct, IConvertible
        {
            PropertyInfo pInfo = PropertyHelper.ToBasePropertyInfo(PropertyHelper.FindProperty(property));
            EnumUserDataFieldDecoration<TEnum> decoration = GetUserDataDecoration(pInfo) as EnumUserDataFieldDecoration<TEnum>;
            if (decoration == null && createIfNotExist)
            {
                // The new decoration reads TEnum's values and picks its field type in its
                // constructor, before it is registered.
                decoration = new EnumUserDataFieldDecoration<TEnum>();
                PrepareNewDataFieldDecoration(decoration, pInfo);

                PropertyDecoration<IUserDataFieldDecoration> pd = new PropertyDecoration<IUserDataFieldDecoration>(pInfo, decoration);
                _decorations.Add(pd);
            }
            return decoration;
        }

        /// <summary>
        /// Runs before registration, so every stored decoration already has its name and ID. The ID
        /// is computed only from the property name, not the declaring type, so properties with the
        /// same name receive the same ID.
        /// </summary>
        private void PrepareNewDataFieldDecoration(IUserDataFieldDecoration deco, PropertyInfo pInfo)
        {
            deco.Name = pInfo.Name;
            deco.UserDataFieldID = HashCode.GetHashCode(pInfo.Name);
        }
    }
}
