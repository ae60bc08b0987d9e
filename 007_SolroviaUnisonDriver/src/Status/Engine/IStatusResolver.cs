/*
 * Maps status primary keys, status PropertyInfos and StatusDefinitions to one another;
 * FindStatusPropertyInfos returns a sequence for a single key.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Solrovia.Unison.Driver.Status.Engine
{
    internal interface IStatusResolver
    {
        int FindStatusPk(PropertyInfo pInfo);
        PropertyInfo FindStatusPropertyInfo(int statusPk);
        IEnumerable<PropertyInfo> FindStatusPropertyInfos(int statusPk);
        StatusDefinition FindStatusDefinition(PropertyInfo pInfo);
        StatusDefinition FindStatusDefinition(int statusPk);
    }
}
