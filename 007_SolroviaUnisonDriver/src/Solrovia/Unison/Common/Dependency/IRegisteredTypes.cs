using System.Collections.Generic;

namespace Solrovia.Unison.Common.Dependency
{
    /// <summary>
    /// The registrations made so far; serializable, so they can be replayed in a driver's AppDomain.
    /// </summary>
    public interface IRegisteredTypes : IEnumerable<IRegisteredType>
    {
    }
}
