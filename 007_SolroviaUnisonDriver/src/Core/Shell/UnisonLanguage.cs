/*
 * Describes one selectable user-interface language, built from a fixed list of seven culture
 * codes. The static list of languages is created on first read and then reused. The constructor
 * resolves the culture and steps up to its parent culture. It builds the labels from that parent:
 * a resource-based name plus the framework display name forms LanguageName, and the parent's
 * native name forms ShortName. IsSameLanguageCode matches a code against either the specific
 * culture or its parent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Solrovia.Unison.Driver.Properties;

namespace Solrovia.Unison.Driver.Core.Shell
{
    internal class UnisonLanguage
    {
        private static readonly List<string> supportedLanguageCodes = new List<string>
        {
            "en-US", "sv-SE", "fi-FI", "fr-FR", "es-ES", "th-TH", "nb-NO"
        };

        private static List<UnisonLanguage> _languages;

        public static IEnumerable<UnisonLanguage> SupportedLanguages
        {
            get
            {
                // The list is built on first access and cached in _languages, so later reads
                // return the same UnisonLanguage instances.
                return _languages ?? (_languages = supportedLanguageCodes
                    .ConvertAll(s => new UnisonLanguage(s))
                    .ToList());
            }
        }

        public UnisonLanguage(string cultureCode)
        {
            Culture = CultureInfo.GetCultureInfo(cultureCode);

            // For "sv-SE" the parent is the neutral culture "sv", so the labels name the language
            // rather than the region.
            var baseCul = Culture.Parent ?? Culture;
            LanguageCode = Culture.Name;
            LanguageName = GetNativeName(baseCul) + " (" + GetDisplayName(baseCul) + ")";
            ShortName = baseCul.NativeName; // New language rule -> show language using its own script
        }

        private string GetNativeName(CultureInfo pCi)
        {
            switch (pCi.TwoLetterISOLanguageName)
            {
                case "en":
                    return Resources.Language_English;
                case "sv":
                    return Resources.Language_Swedish;
                case "th":
                    return Resources.Language_Thai;
                case "fi":
                    return Resources.Language_Finnish;
                case "fr":
                    return Resources.Language_French;
                case "es":
                    return Resources.Language_Spanish;
                case "nb":
                    return Resources.Language_Norwegian;
                default:
                    // Any culture whose two-letter code has no case here makes the constructor
                    // throw, so each entry added to supportedLanguageCodes needs a matching case.
                    throw new ArgumentException("Not supported language");
            }
        }

        private string GetDisplayName(CultureInfo pCi)
        {
            // Norwegian Bokmål is labelled with the display name of its own parent culture instead
            // of the "nb" name.
            if (pCi.TwoLetterISOLanguageName == "nb")
            {
                return pCi.Parent.DisplayName ?? "";
            }
            return pCi.DisplayName;
        }

        public bool IsSameLanguageCode(string strLanguageCode)
        {
            // Both a full code such as "fi-FI" and the neutral "fi" match; the string comparison
            // is case-sensitive.
            if (Culture.Name == strLanguageCode)
                return true;

            if (Culture.Parent != null)
            {
                if (Culture.Parent.Name == strLanguageCode)
                    return true;
            }

            return false;
        }

        public override string ToString()
        {
            return LanguageName;
        }

        public string ShortName { get; set; }

        public string LanguageCode { get; set; }

        public string LanguageName { get; set; }

        public CultureInfo Culture { get; set; }
    }
}
