using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Solrovia.Unison.Abstractions.Extensions
{
  /// <summary>
  /// Definiert verschiedene Tools beim Importieren/Exportieren von Systembenutzerdaten
  /// </summary>
  public static class UserDataTool
  {
    /// <summary>
    /// Konvertiert eine Integerzahl in eine Zeichenkette
    /// </summary>
    /// <param name="value">Integerzahl</param>
    /// <returns>Zeichenkette aus der Integerzahl</returns>
    public static string IntToString(int value)
    {
      // Invariant culture keeps the text independent of the user's locale, so -1234 is always
      // written "-1234".
      return value.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Konvertiert eine nullable Integerzahl in eine Zeichenkette
    /// </summary>
    /// <param name="value">Integerzahl</param>
    /// <returns>Zeichenkette aus der Integerzahl oder <c>null</c>,
    /// wenn <paramref name="value"/> ist <c>null</c></returns>
    public static string IntToStringN(int? value)
    {
      if (value != null) return IntToString(value.Value);

      return null;
    }

    /// <summary>
    /// Konvertiert eine Zeichenkette in eine Integerzahl
    /// </summary>
    /// <param name="value">Zeichenkette</param>
    /// <returns>Integerzahl aus der Zeichenkette oder <c>0</c>, wenn die
    /// Wanldung nicht möglich ist</returns>
    public static int StringToInt(string value)
    {
      // Only an optional sign and surrounding white space are accepted. Group separators, decimals
      // and values outside the int range fail the parse and return 0, so 0 also stands for bad
      // input.
      if (int.TryParse(value?.Trim(), System.Globalization.NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out int k))
        return k;

      return 0;
    }

    /// <summary>
    /// Konvertiert eine Zeichenkette in eine nullable Integerzahl
    /// </summary>
    /// <param name="value">Zeichenkette</param>
    /// <returns>Integerzahl aus der Zeichenkette oder <c>null</c>, wenn
    /// <paramref name="value"/> leer ist</returns>
    public static int? StringToIntN(string value)
    {
      // Null, empty or white-space text gives null. Any other text that does not parse gives 0,
      // not null.
      if (string.IsNullOrWhiteSpace(value))
        return null;
      return StringToInt(value ?? string.Empty);
    }

    /// <summary>
    /// Konvertiert einen Wahrheitswert in eine Zeichenkette
    /// </summary>
    /// <param name="value">Wahrheitswert</param>
    /// <returns>Zeichenkette aus dem Wahrheitswert</returns>
    public static string BoolToString(bool value)
    {
      // Written as "1" or "0", both of which StringToBool reads back.
      return value ? "1" : "0";
    }

    /// <summary>
    /// Konvertiert einen nullable Wahrheitswert in eine Zeichenkette
    /// </summary>
    /// <param name="value">Wahrheitswert</param>
    /// <returns>Zeichenkette aus dem Wahrheitswert oder <c>null</c>,
    /// wenn <paramref name="value"/> ist <c>null</c></returns>
    public static string BoolToStringN(bool? value)
    {
      if (value != null) return BoolToString(value.Value);

      return null;
    }

    /// <summary>
    /// Konvertiert eine Zeichenkette in einen Wahrheitswert
    /// </summary>
    /// <param name="value">Zeichenkette</param>
    /// <returns>WAhrheitswert aus der Zeichenkette</returns>
    public static bool StringToBool(string value)
    {
      // Matching is done on the trimmed, lower-cased text, so " YES " and "True" give true.
      // Anything else, including null and "0", gives false.
      value = value?.Trim().ToLower() ?? string.Empty;
      if (value == "1" || value == "true" || value == "yes" || value == true.ToString())
        return true;
      return false;
    }

    /// <summary>
    /// Konvertiert eine Zeichenkette in einen nullable Wahrheitswert
    /// </summary>
    /// <param name="value">Zeichenkette</param>
    /// <returns>Wahrheitswert aus der Zeichenkette oder <c>null</c>, wenn
    /// <paramref name="value"/> leer ist</returns>
    public static bool? StringToBoolN(string value)
    {
      // Blank text gives null. Unrecognised text gives false rather than null.
      if (string.IsNullOrWhiteSpace(value))
        return null;
      return StringToBool(value ?? string.Empty);
    }

    /// <summary>
    /// Konvertiert eine Dezimalzahl in eine Zeichenkette
    /// </summary>
    /// <param name="value">Dezimalzahl</param>
    /// <returns>Zeichenkette aus der Dezimalzahl</returns>
    public static string DoubleToString(double value)
    {
      // Invariant culture always writes '.' as the decimal separator, whatever the locale.
      return value.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Konvertiert eine nullable Dezimalzahl in eine Zeichenkette
    /// </summary>
    /// <param name="value">Dezimalzahl</param>
    /// <returns>Zeichenkette aus der Dezimalzahl oder <c>null</c>,
    /// wenn <paramref name="value"/> ist <c>null</c></returns>
    public static string DoubleToStringN(double? value)
    {
      if (value != null) return DoubleToString(value.Value);

      return null;
    }

    /// <summary>
    /// Konvertiert eine Zeichenkette in eine Dezimalzahl
    /// </summary>
    /// <param name="value">Zeichenkette</param>
    /// <returns>Dezimalzahl aus der Zeichenkette</returns>
    public static double StringToDouble(string value)
    {
      // NumberStyles.Number with AllowExponent accepts a sign, '.', ',' as a group separator and an
      // exponent. So "1,234.5" gives 1234.5, and "1E3" gives 1000.
      if (double.TryParse(value?.Trim(), System.Globalization.NumberStyles.Number | System.Globalization.NumberStyles.AllowExponent, NumberFormatInfo.InvariantInfo, out double k))
        return k;
      return 0;
    }

    /// <summary>
    /// Konvertiert eine Zeichenkette in eine nullable Dezimalzahl
    /// </summary>
    /// <param name="value">Zeichenkette</param>
    /// <returns>Dezimalzahl aus der Zeichenkette oder <c>null</c>, wenn
    /// <paramref name="value"/> leer ist</returns>
    public static double? StringToDoubleN(string value)
    {
      if (string.IsNullOrWhiteSpace(value))
        return null;
      return StringToDouble(value ?? string.Empty);
    }

    /// <summary>
    /// Konvertiert eine Dezimalzahl in eine Zeichenkette
    /// </summary>
    /// <param name="value">Dezimalzahl</param>
    /// <returns>Zeichenkette aus der Dezimalzahl</returns>
    public static string DecimalToString(decimal value)
    {
      // The decimal keeps its scale, so 1.50m is written as "1.50".
      return value.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Konvertiert eine nullable Dezimalzahl in eine Zeichenkette
    /// </summary>
    /// <param name="value">Dezimalzahl</param>
    /// <returns>Zeichenkette aus der Dezimalzahl oder <c>null</c>,
    /// wenn <paramref name="value"/> ist <c>null</c></returns>
    public static string DecimalToStringN(decimal? value)
    {
      if (value != null) return DecimalToString(value.Value);

      return null;
    }

    /// <summary>
    /// Konvertiert eine Zeichenkette in eine Dezimalzahl
    /// </summary>
    /// <param name="value">Zeichenkette</param>
    /// <returns>Dezimalzahl aus der Zeichenkette</returns>
    public static decimal StringToDecimal(string value)
    {
      // Same number rules as StringToDouble, but without an exponent. Unparseable or out-of-range text returns 0.
      if (decimal.TryParse(value?.Trim(), System.Globalization.NumberStyles.Number, NumberFormatInfo.InvariantInfo, out decimal k))
        return k;
      return 0;
    }

    /// <summary>
    /// Konvertiert ein Datum+Uhrzeit in eine Zeichenkette
    /// </summary>
    /// <param name="value">Datum+Uhrzeit</param>
    /// <returns>Zeichenkette aus dem Datum+Uhrzeit</returns>
    public static string DateTimeToString(DateTime value)
    {
      // ToUniversalTime treats an Unspecified kind as local time. The "u" pattern is
      // culture-invariant, ends in 'Z' and holds whole seconds only, so fractions of a second are
      // lost.
      return value.ToUniversalTime().ToString("u");
    }

    /// <summary>
    /// Konvertiert ein nullable Date+Time in eine Zeichenkette
    /// </summary>
    /// <param name="value">Datum+Uhrzeit</param>
    /// <returns>Zeichenkette aus dem Datum+Uhrzeit oder <c>null</c>,
    /// wenn <paramref name="value"/> ist <c>null</c></returns>
    public static string DateTimeToStringN(DateTime? value)
    {
      if (value != null) return DateTimeToString(value.Value);

      return null;
    }

    /// <summary>
    /// Konvertiert eine Zeichenkette in ein Datum+Uhrzeit
    /// </summary>
    /// <param name="value">Zeichenkette</param>
    /// <returns>Datum+Uhrzeit aus der Zeichenkette oder <see cref="DateTime.MinValue"/>, 
    /// wenn die Datum+Uhrzeitprüfung fehschlug</returns>
    public static DateTime StringToDateTime(string value)
    {
      // AssumeUniversal reads text without a zone as UTC. The result comes back converted to local
      // time with Kind Local, the counterpart of DateTimeToString.
      return StringToDateTime(value, DateTimeStyles.AssumeUniversal);
    }

    /// <summary>
    /// Konvertiert eine Zeichenkette in ein Datum+Uhrzeit
    /// </summary>
    /// <param name="value">Zeichenkette</param>
    /// <param name="styles">Methode, wie der Zeitstempel interpretiert wird</param>
    /// <returns>Datum+Uhrzeit aus der Zeichenkette oder <see cref="DateTime.MinValue"/>, 
    /// wenn die Datum+Uhrzeitprüfung fehschlug</returns>
    public static DateTime StringToDateTime(string value, DateTimeStyles styles)
    {
      // Any failure, including null or white space, returns DateTime.MinValue, so callers must
      // treat MinValue as the error value.
      if (DateTime.TryParse(value?.Trim(), CultureInfo.InvariantCulture, styles, out DateTime k))
        return k;
      return DateTime.MinValue;
    }

    /// <summary>
    /// Konvertiert eine Zeichenkette in ein nullable Datum+Uhrzeit
    /// </summary>
    /// <param name="value">Zeichenkette</param>
    /// <returns>Date+Time aus der Zeichenkette oder <c>null</c>, wenn
    /// <paramref name="value"/> leer ist</returns>
    public static DateTime? StringToDateTimeN(string value)
    {
      return StringToDateTimeN(value, DateTimeStyles.AssumeUniversal);
    }

    /// <summary>
    /// Konvertiert eine Zeichenkette in ein nullable Datum+Uhrzeit
    /// </summary>
    /// <param name="value">Zeichenkette</param>
    /// <param name="styles">Methode, wie der Zeitstempel interpretiert wird</param>
    /// <returns>Date+Time aus der Zeichenkette oder <c>null</c>, wenn
    /// <paramref name="value"/> leer ist</returns>
    public static DateTime? StringToDateTimeN(string value, DateTimeStyles styles)
    {
      if (string.IsNullOrWhiteSpace(value))
        return null;
      // Only blank text gives null. Non-empty text that fails to parse gives DateTime.MinValue.
      return StringToDateTime(value ?? string.Empty, styles);
    }

    /// <summary>
    /// Konvertiert ein Datum in eine Zeichenkette
    /// </summary>
    /// <param name="value">Datum</param>
    /// <returns>Zeichenkette aus dem Datum</returns>
    public static string DateToString(DateTime value)
    {
      // Time of day and Kind are dropped without any UTC conversion, unlike DateTimeToString.
      return value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Konvertiert ein nullable Datum in eine Zeichenkette
    /// </summary>
    /// <param name="value">Datum</param>
    /// <returns>Zeichenkette aus dem Datum oder <c>null</c>,
    /// wenn <paramref name="value"/> ist <c>null</c></returns>
    public static string DateToStringN(DateTime? value)
    {
      if (value != null) return DateToString(value.Value);

      return null;
    }

    /// <summary>
    /// Konvertiert eine Zeichenkette in ein Datum
    /// </summary>
    /// <param name="value">Zeichenkette</param>
    /// <returns>Datum aus der Zeichenkette oder <see cref="DateTime.MinValue"/>, 
    /// wenn die Datumsprüfung fehschlug</returns>
    public static DateTime StringToDate(string value)
    {
      // The exact date pattern is tried first, and AssumeLocal keeps the date exactly as written.
      if (DateTime.TryParseExact(value?.Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out DateTime k))
        return k;
      // Versuch, DatumUhrzeit einzulesen und Datum ausschneiden
      return StringToDateTime(value ?? string.Empty, DateTimeStyles.AssumeLocal).Date;
    }

    /// <summary>
    /// Konvertiert eine Zeichenkette in ein nullable Datum
    /// </summary>
    /// <param name="value">Zeichenkette</param>
    /// <returns>Datum aus der Zeichenkette oder <c>null</c>, wenn
    /// <paramref name="value"/> leer ist</returns>
    public static DateTime? StringToDateN(string value)
    {
      if (string.IsNullOrWhiteSpace(value))
        return null;
      return StringToDate(value ?? string.Empty);
    }

    /// <summary>
    /// Konvertiert einen Zeitstempel, je nach dateOnly in ein Datum oder Datum+Uhrzeit
    /// </summary>
    /// <param name="value">Zeitstempel</param>
    /// <param name="dateOnly">Nach Datum interpretieren oder nach Datum+Uhrzeit</param>
    /// <returns>Zeichenkette aus dem Datum</returns>
    public static string DateOrDateTimeToString(DateTime value, bool dateOnly)
    {
      // With dateOnly the value is written in local time without a time part. Otherwise it is
      // written as UTC with the time.
      if (!dateOnly)
        return DateTimeToString(value);
      else
        return DateToString(value);
    }

    /// <summary>
    /// Konvertiert einen nullable Zeitstempel, je nach dateOnly in ein Datum oder Datum+Uhrzeit
    /// </summary>
    /// <param name="value">Datum</param>
    /// <param name="dateOnly">Nach Datum interpretieren oder nach Datum+Uhrzeit</param>
    /// <returns>Zeichenkette aus dem Zeitstempel oder <c>null</c>,
    /// wenn <paramref name="value"/> ist <c>null</c></returns>
    public static string DateOrDateTimeToStringN(DateTime? value, bool dateOnly)
    {
      // A null value gives null in both branches.
      if (!dateOnly)
        return DateTimeToStringN(value);
      else
        return DateToStringN(value);
    }

    /// <summary>
    /// Konvertiert eine Zeichenkette, je nach dateOnly in ein Datum oder Datum+Uhrzeit
    /// </summary>
    /// <param name="value">Zeichenkette</param>
    /// <param name="dateOnly">Nach Datum interpretieren oder nach Datum+Uhrzeit</param>
    /// <returns>Datum+Uhrzeit aus der Zeichenkette oder <see cref="DateTime.MinValue"/>, 
    /// wenn die Datumsprüfung feschlug</returns>
    public static DateTime StringToDateOrDateTime(string value, bool dateOnly)
    {
      if (!dateOnly)
        return StringToDateTime(value);
      else
        return StringToDate(value);
    }

    /// <summary>
    /// Konvertiert eine Zeichenkette, je nach dateOnly in ein Datum oder nullable Datum+Uhrzeit
    /// </summary>
    /// <param name="value">Zeichenkette</param>
    /// <param name="dateOnly">Nach Datum interpretieren oder nach Datum+Uhrzeit</param>
    /// <returns>Datum oder Datum+Uhrzeit aus der Zeichenkette oder <c>null</c>, wenn
    /// <paramref name="value"/> leer ist</returns>
    public static DateTime? StringToDateOrDateTimeN(string value, bool dateOnly)
    {
      // Blank text gives null whichever flag is set.
      if (!dateOnly)
        return StringToDateTimeN(value);
      else
        return StringToDateN(value);
    }

    /// <summary>
    /// Konvertiert ein Date+Time in eine Zeichenkette (benutzt in Einstellungen)
    /// </summary>
    /// <param name="value">Datum+Uhrzeit</param>
    /// <returns>Zeichenkette aus dem Date+Time</returns>
    public static string DateTimeToSettingString(DateTime value)
    {
      // Ticks of the UTC time. For example, one day after DateTime.MinValue in UTC is written as
      // "864000000000". An Unspecified kind is treated as local.
      return value.ToUniversalTime().Ticks.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Konvertiert ein nullable Date+Time in eine Zeichenkette (benutzt in Einstellungen)
    /// </summary>
    /// <param name="value">Datum+Uhrzeit</param>
    /// <returns>Zeichenkette aus dem Date+Time oder <c>null</c>,
    /// wenn <paramref name="value"/> ist <c>null</c></returns>
    public static string DateTimeToSettingStringN(DateTime? value)
    {
      if (value != null) return DateTimeToSettingString(value.Value);

      return null;
    }

    /// <summary>
    /// Konvertiert eine Zeichenkette in ein Date+Time (benutzt in Einstellungen)
    /// </summary>
    /// <param name="value">Zeichenkette</param>
    /// <returns>Datum+Uhrzeit aus der Zeichenkette oder <see cref="DateTime.MinValue"/>, 
    /// wenn die Datum+Uhrzeitprüfung fehschlug</returns>
    public static DateTime SettingStringToDateTime(string value)
    {
      // Ticks are read as UTC and returned as local time, the reverse of DateTimeToSettingString.
      // A number outside the DateTime tick range makes the DateTime constructor throw
      // ArgumentOutOfRangeException.
      if (long.TryParse(value?.Trim(), System.Globalization.NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out long ticks))
        return new DateTime(ticks, DateTimeKind.Utc).ToLocalTime();
      return DateTime.MinValue;
    }

    /// <summary>
    /// Konvertiert eine Zeichenkette in ein nullable Datum+Uhrzeit (benutzt in Einstellungen)
    /// </summary>
    /// <param name="value">Zeichenkette</param>
    /// <returns>Date+Time aus der Zeichenkette oder <c>null</c>, wenn
    /// <paramref name="value"/> leer ist oder einen Doppelpunkt enthält</returns>
    public static DateTime? SettingStringToDateTimeN(string value)
    {
      if (string.IsNullOrWhiteSpace(value))
        return null;
      // Text containing a colon, such as a formatted time, gives null instead of being read as
      // ticks. Other non-numeric text gives DateTime.MinValue.
      if (value.Contains(":"))
        return null;
      return SettingStringToDateTime(value ?? string.Empty);
    }

    /// <summary>
    /// Konvertiert eine Zeichenfolgenmenge in eine Zeichenkette
    /// </summary>
    /// <param name="values">Zeichenfolegnmenge</param>
    /// <returns>Kommaseparierte Zeichenkette aus der Zeichenfolgenmenge</returns>
    /// <exception cref="ArgumentNullException"><paramref name="values"/> ist <c>null</c></exception>
    public static string MultiSelectToString(HashSet<string> values)
    {
      // Sorting makes the text independent of the set's order, using the current culture's default
      // string comparer. A null set throws ArgumentNullException.
      return String.Join(",", values.OrderBy(v => v));
    }

    /// <summary>
    /// Konvertiert eine Zeichenkette in eine Zeichenfolgenmenge
    /// </summary>
    /// <param name="value">Kommaseparierte Zeichenkette</param>
    /// <returns>Zeichenfolgenmenge aus der kommasepraierten Liste</returns>
    public static HashSet<string> StringToMultiSelect(string value)
    {
      // Blank text gives an empty set, never null.
      if (String.IsNullOrWhiteSpace(value))
        return new HashSet<string>();

      // Empty pieces are dropped before trimming, so "a, ,b" yields "a", "" and "b". Duplicates
      // such as "a,a " collapse into one case-sensitive entry.
      return new HashSet<string>(
          value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
               .Select(v => v.Trim())
        );
    }
  }
}
