using System.Collections.Concurrent;

using Microsoft.Extensions.Logging;

using Solrovia.Unison.Common.Logging.UnisonFileLogger;

namespace Solrovia.Unison.Common.Logging;

/// <summary>
/// Holds the filter settings of every category. The filters handed to the logging builder read
/// them on each call, so a Configure takes effect at once.
/// </summary>
public class UnisonLogFilterProvider : IUnisonLogFilterProvider
{
   public static UnisonLogFilterProvider Instance { get; } = new UnisonLogFilterProvider();

   private readonly ConcurrentDictionary<string, UnisonLogFilterSettings> settings = new ConcurrentDictionary<string, UnisonLogFilterSettings>();

   public Func<string?, LogLevel, bool> GetUnisonFilter<TProvider>() where TProvider : ILoggerProvider
   {
      // The file logger writes only categories that ask for it; the others take every category.
      var fileOnly = typeof(TProvider) == typeof(UnisonFileLoggerProvider);
      return (categoryName, logLevel) =>
      {
         if (logLevel == LogLevel.None)
            return false;
         TryGetSettings(categoryName ?? string.Empty, out var filter);
         filter ??= new UnisonLogFilterSettings();
         return (!fileOnly || filter.LogToFile) && logLevel >= filter.LogLevel;
      };
   }

   public bool TryGetSettings(string categoryName, out UnisonLogFilterSettings? filterSettings)
   {
      return settings.TryGetValue(categoryName, out filterSettings);
   }

   public UnisonLogFilterSettings Configure(string categoryName, Action<UnisonLogFilterSettings>? configure)
   {
      var filterSettings = settings.GetOrAdd(categoryName, _ => new UnisonLogFilterSettings());
      configure?.Invoke(filterSettings);
      return filterSettings;
   }
}
