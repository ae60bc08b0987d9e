/*
 * Attribute placed at most once on a field, holding a neutral string set through its constructor,
 * and not inherited.
 */
using System;

namespace GalleFen.Common.Localization
{
    [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
    internal class LocalizeElementAttribute : Attribute
    {
        public string NeutralString { get; set; }

        public LocalizeElementAttribute(string neutralString)
        {
            this.NeutralString = neutralString;
        }
    }
}
