/*
 * Id configurator for access schedules, stored under its own map name. Its default registration is
 * a single-instance passthrough resolver that forwards to the schedule id resolver, so access
 * schedules resolve to the same ids as schedules. Its key list comes from SchedulePkLocator, as
 * for schedules.
 */
using System.Collections.Generic;
using Autofac;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Driver.IdResolvers.Engine;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.IdResolvers.Configurator
{
    internal class AccessScheduleIdConfigurator : BaseIdConfigurator<IAccessScheduleIdResolver>, IAccessScheduleIdConfigure, IDriverIdConfigurator<IAccessScheduleIdResolver>
    {
        protected override string MapName => "AccessScheduleIdMap";

        public AccessScheduleIdConfigurator(IUnisonDataContextFactory dbFactory, IDriverContextInfo driverInfo)
            : base(dbFactory, driverInfo)
        {
        }

        protected override void RegisterDefault(ContainerBuilder builder)
        {
            builder.RegisterType<PassthroughIdResolverEngine<IScheduleIdResolver>>().As<IAccessScheduleIdResolver>().SingleInstance();
        }

        protected override List<int> GetKeys()
        {
            return SchedulePkLocator.GetKeys(ContextFactory);
        }
    }
}
