/*
 * Id configurator for card profiles. It names the NodeData entry, CardProfileIdMap, under which
 * the card-profile id map is stored. GetKeys returns the primary key of every card profile, read
 * in a new data context that is disposed before the list is returned.
 */
using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.IdResolvers.Configurator
{
    internal class CardProfileConfigurator : BaseIdConfigurator<ICardProfileIdResolver>, ICardProfileIdConfigure, IDriverIdConfigurator<ICardProfileIdResolver>
    {
        protected override string MapName => "CardProfileIdMap";

        public CardProfileConfigurator(IUnisonDataContextFactory dbFactory, IDriverContextInfo driverInfo)
            : base(dbFactory, driverInfo)
        {
        }

        protected override List<int> GetKeys()
        {
            using (var dc = ContextFactory.NewContext())
            {
                return dc.CardProfiles.Select(cp => cp.Pk).ToList();
            }
        }
    }
}
