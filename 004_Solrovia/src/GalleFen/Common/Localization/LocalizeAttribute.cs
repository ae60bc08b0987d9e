/*
 * Declares two attributes: one marks enums, properties and parameters; the other carries a neutral
 * string on a single field.
 */
using System;

namespace GalleFen.Common.Localization
{
  [AttributeUsage(AttributeTargets.Enum | AttributeTargets.Property | AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
  class LocalizeAttribute : Attribute
  {
  }

  [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
  class LocalizeElementAttribute : Attribute
  {
    public string NeutralString { get; set; }

    /// <summary>
    /// The string is stored unchanged, with no null or empty check.
    /// </summary>
    public LocalizeElementAttribute(string neutralString)
    {
      NeutralString = neutralString;
    }
  }
}
