/*
 * Writes relation settings into a property: as a collection for many-relationships, or as one
 * value otherwise.
 */
using System.Collections.Generic;
using System.Linq;

namespace Solrovia.Unison.Common.Schema
{
    public static class PropertyExtensions
    {
        public static void SetRelationValue(this System.Reflection.PropertyInfo pInfo, object instance, IPropertyDecoration relationDetails, List<object> settings, object defaultValue)
        {
            if (relationDetails.IsAManyRelationship)
            {
                // settings must be non-null here, because Count is read without a check. A null
                // result from InstantiateCollection skips population.
                var collResult = CollectionPropertyHelper.InstantiateCollection(pInfo, instance, settings.Count);
                if (collResult == null) return;
                CollectionPropertyHelper.PopulateCollection(pInfo, instance, settings);
            }
            else
            {
                if (settings != null && settings.Count > 0)
                {
                    // Only the first setting is used, so [a, b] sets a.
                    pInfo.SetValue(instance, settings[0]);
                }
                else
                {
                    pInfo.SetValue(instance, defaultValue);
                }
            }
        }
    }
}
