using System.Diagnostics;

namespace Solrovia.Unison.Common.Versioning;

/// <summary>
/// A product version as stamped on an assembly: its product version text (Label, e.g. "3.2.1" or
/// "3.2.1-dev") and the numeric version it starts with.
/// </summary>
public class UnisonVersion
{
   private static readonly Lazy<UnisonVersion> current = new Lazy<UnisonVersion>(() => FromFile(typeof(UnisonVersion).Assembly.Location));

   /// <summary>
   /// The running platform's version, taken from this assembly.
   /// </summary>
   public static UnisonVersion Current => current.Value;

   public UnisonVersion(string label)
   {
      Label = label ?? string.Empty;
      // "3.2.1-dev+abc" -> 3.2.1; a label without a number leaves Version null.
      var numeric = new string(Label.TakeWhile(c => char.IsDigit(c) || c == '.').ToArray()).TrimEnd('.');
      Version = System.Version.TryParse(numeric.Contains('.') ? numeric : numeric + ".0", out var version) ? version : null;
   }

   public string Label { get; }

   public Version? Version { get; }

   public int Build => Version == null || Version.Build < 0 ? 0 : Version.Build;

   /// <summary>
   /// Only a pre-release label ("-" suffix) marks a development build; anything else, an
   /// unreadable version included, counts as a release.
   /// </summary>
   public bool IsDevelopmentVersion => Label.Contains('-');

   public bool IsReleaseVersion => !IsDevelopmentVersion;

   public static UnisonVersion FromFile(string path)
   {
      var info = FileVersionInfo.GetVersionInfo(path);
      return new UnisonVersion(info.ProductVersion ?? info.FileVersion);
   }

   /// <summary>
   /// Compares the numeric versions; a missing version is the lowest.
   /// </summary>
   public static bool operator >=(UnisonVersion left, UnisonVersion right) => Compare(left, right) >= 0;

   public static bool operator <=(UnisonVersion left, UnisonVersion right) => Compare(left, right) <= 0;

   private static int Compare(UnisonVersion left, UnisonVersion right)
   {
      if (left?.Version == null || right?.Version == null)
         return (left?.Version == null ? 0 : 1) - (right?.Version == null ? 0 : 1);
      return left.Version.CompareTo(right.Version);
   }

   public override string ToString() => Label;
}
