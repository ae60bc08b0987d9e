using System;
using System.Collections.Generic;

namespace Solrovia.Unison.Common.Dependency
{
    /// <summary>
    /// Default IRegisteredType implementation.
    /// </summary>
    [Serializable]
    internal class RegisteredType : IRegisteredType
    {
        /// <summary>
        /// Gets or sets the service types of the type being registered.
        /// </summary>
        public List<Type> Definitions { get; set; }

        /// <summary>
        /// Gets or sets the Type that is being registered.
        /// </summary>
        public Type Implementation { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="DependencyLifespan"/> of the type.
        /// </summary>
        public DependencyLifespan Lifespan { get; set; }
    }
}
