/*
 * Marker attribute with no data, placed at most once on an enum, parameter or property.
 */
using System;

namespace GalleFen.Common.Localization
{
    [AttributeUsage(AttributeTargets.Enum | AttributeTargets.Parameter | AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    internal class LocalizeAttribute : Attribute
    {
    }
}
