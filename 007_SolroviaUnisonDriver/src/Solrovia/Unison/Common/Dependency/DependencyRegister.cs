using System.Collections.Generic;
using Autofac;

namespace Solrovia.Unison.Common.Dependency
{
    /// <summary>
    /// Registers types into the shared container builder and keeps a record of each, which the
    /// builder also serves as IRegisteredTypes.
    /// </summary>
    internal class DependencyRegister : IViewableTypeDependencyRegister
    {
        private readonly ContainerBuilder _builder;
        private readonly RegisteredTypes _registrations = new RegisteredTypes();

        public DependencyRegister(ContainerBuilder builder)
        {
            _builder = builder;
            _builder.RegisterInstance(_registrations).As<IRegisteredTypes>();
        }

        public IRegisteredTypes CurrentRegistrations => _registrations;

        public IDependencyBuilder RegisterType<T>()
        {
            var record = new RegisteredType { Definitions = new List<System.Type>(), Implementation = typeof(T) };
            _registrations.Add(record);
            return new DependencyBuilder<T>(_builder.RegisterType<T>(), record);
        }
    }
}
