/*
 * Maps enum values to localized text and back through the shared resource manager, using keys of
 * the form TypeName_ValueName. ToResourceName falls back to the value's own name when the resource
 * is missing or blank. GetEnumFromResourceName scans the current UI culture's resource set for a
 * string equal to the given text under a key with the type's prefix, and throws when no entry
 * matches.
 */
using System;
using System.Collections;
using System.Globalization;

namespace Solrovia.Unison.Abstractions.Enums
{
    public static class EnumExtensions
    {
        public static string ToResourceName(this Enum enumValue)
        {
            var value = Properties.Resources.ResourceManager.GetString($"{enumValue.GetType().Name}_{enumValue}");
            if (!string.IsNullOrWhiteSpace(value))
                return value;
            return enumValue.ToString();
        }

        public static T GetEnumFromResourceName<T>(this string enumResourceString) where T: Enum
        {
            foreach (DictionaryEntry entry in Properties.Resources.ResourceManager.GetResourceSet(CultureInfo.CurrentUICulture, true, true))
            {
                // If two values of the same enum share one text, the result is whichever entry the
                // set enumerates first.
                if (entry.Value is string && (string)entry.Value == enumResourceString && entry.Key.ToString().StartsWith(typeof(T).Name + "_"))
                {
                    // Takes the text after the type name prefix. A key like A_B_C yields B_C, so
                    // enum names containing underscores are kept whole.
                    return (T)Enum.Parse(typeof(T), entry.Key.ToString().Substring(typeof(T).Name.Length + 1));
                }
            }

            throw new Exception($"Unable to find matching enum value in enum <{typeof(T).Name}> " +
                                $"for string value <{enumResourceString}> " +
                                $"(Culture {CultureInfo.CurrentUICulture.EnglishName}).");
        }
    }
}
