using System.Net;

using Microsoft.Extensions.Logging;

namespace Solrovia.Unison.Common.Logging;

/// <summary>
/// Settings shared by every Unison logger provider (bound per provider alias).
/// </summary>
public class UnisonLoggerConfiguration
{
   /// <summary>
   /// Values of message parameters whose names start with "#" are written as "*****".
   /// </summary>
   public bool MaskSecretValues { get; set; } = true;
}

/// <summary>
/// Per-category filter: the lowest level written and whether the file logger writes the category.
/// </summary>
public class UnisonLogFilterSettings
{
   public LogLevel LogLevel { get; set; } = LogLevel.Information;

   public bool LogToFile { get; set; }
}

public interface IUnisonLogWriterAsync<TLoggerConfig> where TLoggerConfig : UnisonLoggerConfiguration
{
   void Enqueue(DebugMessage message);

   void UpdateConfig(TLoggerConfig updatedConfig);
}

public interface IUnisonLoggingTargets
{
   IPEndPoint DefaultLocalUdpTarget { get; }

   IReadOnlyList<IPEndPoint> UdpTargets { get; }
}

public interface IUnisonLogFilterProvider
{
   /// <summary>
   /// The filter a provider of type TProvider applies to each (category, level).
   /// </summary>
   Func<string?, LogLevel, bool> GetUnisonFilter<TProvider>() where TProvider : ILoggerProvider;

   bool TryGetSettings(string categoryName, out UnisonLogFilterSettings? settings);

   UnisonLogFilterSettings Configure(string categoryName, Action<UnisonLogFilterSettings>? configure);
}

public interface IUnisonLoggerFactory
{
   ILogger CreateLogger(string categoryName);

   ILogger CreateLogger(UnisonLogCategory category);
}
