using Autofac;
using Autofac.Core;
using System;

namespace Solrovia.Unison.Driver.Core
{
    /// <summary>
    /// Abstraction to allow profiles of module loading such as
    /// start normal mode use driver requested modules.
    /// start simulation mode use simulation driver requested modules
    /// 
    /// A property of GetInterfaceAs&lt;Type&gt; will be required when use is impemented on unisonsupervisor to run supervised 
    /// nodes in driver services.
    /// </summary>
    interface IDriverModuleLoader : IModule
    {
        /// <summary>
        /// Receives the built container after module registration so the loader can resolve what it
        /// registered.
        /// </summary>
        void Initialise(ILifetimeScope container);
    }
}
