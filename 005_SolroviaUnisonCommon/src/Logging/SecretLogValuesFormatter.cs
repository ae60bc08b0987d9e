/*
 * The constructor rewrites the named template once into a positional composite format string and
 * keeps the placeholder names in order. Format then builds an argument array by position,
 * replacing the value of each name that starts with "#", and hands it to string.Format. For
 * example, "User {Name} logged in with {#Password}" becomes "User {0} logged in with {1}" with the
 * names Name and #Password, so the values ("bob", "x") give "User bob logged in with *****".
 */
using System.Globalization;
using System.Text;

namespace Solrovia.Unison.Common.Logging;

/// <summary>
/// Formats a message template ("User {Name} logged in with {#Password}") like the standard
/// logging formatter, but writes "*****" for every placeholder whose name starts with "#".
/// </summary>
public class SecretLogValuesFormatter
{
   private const string MaskedValue = "*****";
   private readonly string format;
   private readonly List<string> valueNames = new List<string>();

   public SecretLogValuesFormatter(string messageTemplate)
   {
      var sb = new StringBuilder();
      var scan = 0;
      while (scan < messageTemplate.Length)
      {
         var open = messageTemplate.IndexOf('{', scan);
         // When no brace is left, or "{" is the last character, the rest is copied unchanged.
         if (open < 0 || open == messageTemplate.Length - 1)
         {
            sb.Append(messageTemplate, scan, messageTemplate.Length - scan);
            break;
         }
         // "{{" is a literal brace.
         if (messageTemplate[open + 1] == '{')
         {
            sb.Append(messageTemplate, scan, open + 2 - scan);
            scan = open + 2;
            continue;
         }
         var close = messageTemplate.IndexOf('}', open);
         // An unclosed "{" leaves the rest of the template as literal text.
         if (close < 0)
         {
            sb.Append(messageTemplate, scan, messageTemplate.Length - scan);
            break;
         }
         sb.Append(messageTemplate, scan, open + 1 - scan);
         // A placeholder is "{Name[,alignment][:format]}"; the name becomes the value's index.
         var hole = messageTemplate.Substring(open + 1, close - open - 1);
         var nameEnd = hole.IndexOfAny(new[] { ',', ':' });
         // The index is the placeholder's position, so a name used twice gets two indexes and
         // takes two values; "{Count,5:N0}" becomes "{0,5:N0}".
         sb.Append(valueNames.Count.ToString(CultureInfo.InvariantCulture));
         if (nameEnd >= 0)
            sb.Append(hole, nameEnd, hole.Length - nameEnd);
         sb.Append('}');
         valueNames.Add(nameEnd >= 0 ? hole.Substring(0, nameEnd) : hole);
         scan = close + 1;
      }
      format = sb.ToString();
   }

   public string Format(object?[] values)
   {
      var formatted = new object?[valueNames.Count];
      for (var i = 0; i < formatted.Length; i++)
      {
         // Missing values print "(null)", and values beyond the placeholders are ignored.
         var value = i < values.Length ? values[i] : null;
         formatted[i] = valueNames[i].StartsWith("#") ? MaskedValue : value ?? "(null)";
      }
      return string.Format(CultureInfo.InvariantCulture, format, formatted);
   }
}
