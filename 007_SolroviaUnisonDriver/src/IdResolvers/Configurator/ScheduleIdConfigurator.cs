/*
 * Id configurator for schedules under the name ScheduleIdMap. It gets its keys from
 * SchedulePkLocator, the same list that the access-schedule configurator uses.
 */
using System.Collections.Generic;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.IdResolvers.Configurator
{
    internal class ScheduleIdConfigurator : BaseIdConfigurator<IScheduleIdResolver>, IScheduleIdConfigure, IDriverIdConfigurator<IScheduleIdResolver>
    {
        protected override string MapName => "ScheduleIdMap";

        public ScheduleIdConfigurator(IUnisonDataContextFactory dbFactory, IDriverContextInfo driverInfo)
            : base(dbFactory, driverInfo)
        {
        }

        protected override List<int> GetKeys()
        {
            return SchedulePkLocator.GetKeys(ContextFactory);
        }
    }
}
