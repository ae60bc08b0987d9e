/*
 * Wraps one Autofac registration and mirrors each call into an optional RegisteredType record, so
 * the record lists the same service types and lifespan. As returns the builder so calls can be
 * chained; the two lifespan methods return nothing and end the chain.
 */
using System.Collections.Generic;
using Autofac.Builder;

namespace Solrovia.Unison.Common.Dependency
{
    /// <summary>
    /// Adds service types and a lifespan to an Autofac registration, and to its record when one is
    /// kept.
    /// </summary>
    internal class DependencyBuilder<T> : IDependencyBuilder
    {
        private readonly IRegistrationBuilder<T, ConcreteReflectionActivatorData, SingleRegistrationStyle> _registration;
        private readonly RegisteredType _record;

        public DependencyBuilder(IRegistrationBuilder<T, ConcreteReflectionActivatorData, SingleRegistrationStyle> registration, RegisteredType record = null)
        {
            _registration = registration;
            _record = record;
        }

        public IDependencyBuilder As<TAs>()
        {
            _registration.As<TAs>();
            // Each call appends a service type, so duplicates are kept in the record.
            _record?.Definitions.Add(typeof(TAs));
            return this;
        }

        public void InstancePerDependency()
        {
            _registration.InstancePerDependency();
            // Only these two methods set the record's Lifespan; a registration that calls neither
            // leaves the value it was created with.
            if (_record != null) _record.Lifespan = DependencyLifespan.InstancePerDependency;
        }

        public void SingleInstance()
        {
            _registration.SingleInstance();
            if (_record != null) _record.Lifespan = DependencyLifespan.SingleInstance;
        }
    }
}
