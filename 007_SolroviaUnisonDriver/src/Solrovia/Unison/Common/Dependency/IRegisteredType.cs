/*
 * Describes one registration: its service types, its implementing type and its settable lifespan.
 */
using System;
using System.Collections.Generic;

namespace Solrovia.Unison.Common.Dependency
{
    public interface IRegisteredType
    {
        List<Type> Definitions { get; }
        Type Implementation { get; }
        DependencyLifespan Lifespan { get; set; }
    }
}
