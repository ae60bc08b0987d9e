using System;
using System.Collections.Generic;

namespace Solrovia.Unison.Common.Dependency
{
    /// <summary>
    /// Default IRegisteredTypes implementation.
    /// </summary>
    [Serializable]
    internal class RegisteredTypes : List<IRegisteredType>, IRegisteredTypes
    {
    }
}
