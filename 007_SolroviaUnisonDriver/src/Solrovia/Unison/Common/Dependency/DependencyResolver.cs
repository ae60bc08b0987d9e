using Autofac;

namespace Solrovia.Unison.Common.Dependency
{
    /// <summary>
    /// Use to resolve instances of types from your IoC container.
    /// </summary>
    internal class DependencyResolver : IDependencyResolver
    {
        /// <summary>
        /// The resolver only reads from this scope and never disposes it, so the scope's lifetime
        /// is owned by whoever passed it in.
        /// </summary>
        private readonly ILifetimeScope _container;

        /// <summary>
        /// Initializes an instance of <see cref="DependencyResolver"/>
        /// </summary>
        /// <param name="container">IoC container containing types as services.</param>
        public DependencyResolver(ILifetimeScope container)
        {
            _container = container;
        }

        /// <summary>
        /// Resolves an instance of T.
        /// </summary>
        /// <typeparam name="T">Type to resolve.</typeparam>
        /// <returns>Object.</returns>
        public T Resolve<T>()
        {
            // Throws if T is not registered in the scope; call IsRegistered first when the service
            // is optional.
            return _container.Resolve<T>();
        }

        /// <summary>
        /// Determines if a service is registered.
        /// </summary>
        /// <typeparam name="T">Service Type.</typeparam>
        /// <returns>True if registered; False id not.</returns>
        public bool IsRegistered<T>()
        {
            // Checks registration only and creates no instance, so no constructor side effects
            // run.
            return _container.IsRegistered<T>();
        }
    }
}
