/*
 * Id configurator for access groups. It names the NodeData entry, AccessGroupIdMap, under which
 * the access-group id map is stored. GetKeys returns the primary key of every access group, read
 * in a new data context that is disposed before the list is returned.
 */
using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.IdResolvers.Configurator
{
    internal class AccessGroupConfigurator : BaseIdConfigurator<IAccessGroupIdResolver>, IAccessGroupIdConfigure, IDriverIdConfigurator<IAccessGroupIdResolver>
    {
        protected override string MapName => "AccessGroupIdMap";

        public AccessGroupConfigurator(IUnisonDataContextFactory dbFactory, IDriverContextInfo driverInfo)
            : base(dbFactory, driverInfo)
        {
        }

        protected override List<int> GetKeys()
        {
            using (var dc = ContextFactory.NewContext())
            {
                return dc.AccessGroups.Select(ag => ag.Pk).ToList();
            }
        }
    }
}
