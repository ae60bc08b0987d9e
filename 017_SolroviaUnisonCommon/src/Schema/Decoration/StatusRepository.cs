/*
 * Holds the status decorations of properties in two lists: plain decorations, and aliases that
 * point at another decoration. Every lookup first maps the given property through
 * PropertyHelper.ToBasePropertyInfo, so properties that map to the same base property resolve to
 * the same entry. The lists are kept apart for each property. Turning a property into an alias
 * drops its plain decoration, and a default plain decoration is not stored for a property that is
 * already an alias. Plain decorations are checked before aliases when resolving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Solrovia.Unison.Common.Decorations;

namespace Solrovia.Unison.Common.Schema.Decoration
{
    public class StatusRepository
    {
        private readonly List<PropertyDecoration<StatusDecoration>> _decorations = new List<PropertyDecoration<StatusDecoration>>();
        private readonly List<PropertyDecoration<StatusAliasDecoration>> _aliasDecorations = new List<PropertyDecoration<StatusAliasDecoration>>();

        public IEnumerable<PropertyDecoration<StatusDecoration>> Decorations => _decorations;
        
        public IEnumerable<PropertyDecoration<StatusAliasDecoration>> AliasDecorations => _aliasDecorations;

        public StatusDecoration GetStatusDecoration(PropertyInfo statusPInfo)
        {
            var basePInfo = PropertyHelper.ToBasePropertyInfo(statusPInfo);
            var decoration = _decorations.FirstOrDefault(d => PropertyHelper.IsEquivalent(d.PropertyInfo, basePInfo));
            if (decoration != null) return decoration.Decoration;
            var alias = _aliasDecorations.FirstOrDefault(d => PropertyHelper.IsEquivalent(d.PropertyInfo, basePInfo));
            // An alias whose target is not set yet gives null, the same as an unknown property.
            return alias?.Decoration.TargetDecoration != null ? alias.Decoration.TargetDecoration : null;
        }

        public StatusDecoration GetStatusDecoration<T>(Expression<Func<T, object>> property)
        {
            var propertyInfo = PropertyHelper.FindProperty(property);
            return GetStatusDecoration(propertyInfo);
        }

        internal PropertyDecoration<StatusDecoration> GetOrDefault(PropertyInfo pInfo)
        {
            var basePInfo = PropertyHelper.ToBasePropertyInfo(pInfo);
            var decoration = _decorations.FirstOrDefault(d => PropertyHelper.IsEquivalent(d.PropertyInfo, basePInfo));
            if (decoration == null)
            {
                var status = StatusDecoration.BuildDefaultFromPropertyInfo(basePInfo);
                decoration = new PropertyDecoration<StatusDecoration>(basePInfo, status);
                // For an aliased property, the freshly built default is returned without being
                // stored, so changes made to it are not kept by the repository.
                if (!_aliasDecorations.Any(d => PropertyHelper.IsEquivalent(d.PropertyInfo, basePInfo))) _decorations.Add(decoration);
            }

            return decoration;
        }

        internal PropertyDecoration<StatusAliasDecoration> GetOrDefaultAlias(PropertyInfo pInfo)
        {
            var basePInfo = PropertyHelper.ToBasePropertyInfo(pInfo);
            var decoration = _decorations.FirstOrDefault(d => PropertyHelper.IsEquivalent(d.PropertyInfo, basePInfo));
            // Removing the plain decoration first stops GetStatusDecoration from resolving the
            // property to it instead of to the alias target.
            if (decoration != null) _decorations.Remove(decoration);
            var alias = _aliasDecorations.FirstOrDefault(d => PropertyHelper.IsEquivalent(d.PropertyInfo, basePInfo));
            if (alias == null)
            {
                alias = new PropertyDecoration<StatusAliasDecoration>(basePInfo, new StatusAliasDecoration());
                _aliasDecorations.Add(alias);
            }
            return alias;
        }
    }
}
