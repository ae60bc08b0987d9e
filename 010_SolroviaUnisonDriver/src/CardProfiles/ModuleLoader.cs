/*
 * Registers the card profile manager as a single shared instance, then on initialise resolves it
 * and adds it to the manager aggregator.
 */
using Autofac;
using Solrovia.Unison.Driver.CardProfiles.Manager;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Driver.Core.Behaviour;

namespace Solrovia.Unison.Driver.CardProfiles
{
    internal class ModuleLoader : Module, IDriverModuleLoader
    {
        protected override void Load(ContainerBuilder cb)
        {
            // register the manager
            cb.RegisterType<CardProfileManager>()
                .AsSelf()
                .SingleInstance();
        }
        /// <summary>
        /// Resolves from the container, so it must run after the container is built.
        /// </summary>
        public void Initialise(ILifetimeScope container)
        {
            var behaviour = container.Resolve<CardProfileManager>();
            container.Resolve<ManagerAggregator>().Register(behaviour);
        }
    }
}
