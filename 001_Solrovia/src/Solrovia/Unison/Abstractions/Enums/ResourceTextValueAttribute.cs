/*
 * Attribute holding a resource name that is set only through its constructor; its usage targets
 * are unrestricted.
 */
using System;

namespace Solrovia.Unison.Abstractions.Enums
{
    public class ResourceTextValueAttribute : Attribute
    {
        public string ResourceName { get; private set; }

        public ResourceTextValueAttribute(string resourceName)
        {
            ResourceName = resourceName;
        }
    }
}
