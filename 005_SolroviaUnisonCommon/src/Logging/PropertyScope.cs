/*
 * Holds a one-entry dictionary that maps propertyName to propertyValue, the key/value shape used
 * here for property scopes.
 */
using Microsoft.Extensions.Logging;
using System.Collections.Generic;

namespace Solrovia.Unison.Common.Logging
{
    public class PropertyScope
    {
        public PropertyScope(string propertyName, object propertyValue)
        {
            Scope = new Dictionary<string, object> { [propertyName] = propertyValue };
        }

        public object Scope { get; }
    }
}
