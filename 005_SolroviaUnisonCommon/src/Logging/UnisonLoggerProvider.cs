/*
 * Base for logger providers that share one async writer and a configuration that follows an
 * IOptionsMonitor. Subclasses create the loggers and keep them in Loggers. SetScopeProvider pushes
 * a scope provider into every logger already stored. Dispose drops the loggers, stops the option
 * callbacks and disposes the writer.
 */
using System.Collections.Concurrent;

using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Solrovia.Unison.Common.Logging;

/// <summary>
/// Keeps one logger per category, one shared writer and the current configuration, which follows
/// changes of the bound options.
/// </summary>
public abstract class UnisonLoggerProvider<TLoggerConfig> : ILoggerProvider, ISupportExternalScope where TLoggerConfig : UnisonLoggerConfiguration
{
   private readonly IDisposable? onChangeToken;
   private TLoggerConfig currentConfig;

   protected UnisonLoggerProvider(IOptionsMonitor<TLoggerConfig> config, UnisonLogWriterAsync<TLoggerConfig> writer)
   {
      currentConfig = config.CurrentValue;
      Writer = writer;
      // Each options change replaces the cached config and forwards it to the writer, so
      // GetCurrentConfig and the writer see the same settings.
      onChangeToken = config.OnChange(updatedConfig =>
      {
         currentConfig = updatedConfig;
         Writer.UpdateConfig(updatedConfig);
      });
   }

   /// <summary>
   /// Category names match regardless of case, so "Core" and "core" share one logger.
   /// </summary>
   protected ConcurrentDictionary<string, UnisonLoggerBase<TLoggerConfig>> Loggers { get; } = new ConcurrentDictionary<string, UnisonLoggerBase<TLoggerConfig>>(StringComparer.OrdinalIgnoreCase);

   protected UnisonLogWriterAsync<TLoggerConfig> Writer { get; }

   protected IExternalScopeProvider? ExternalScopeProvider { get; private set; }

   protected TLoggerConfig GetCurrentConfig() => currentConfig;

   public abstract ILogger CreateLogger(string categoryName);

   public void SetScopeProvider(IExternalScopeProvider scopeProvider)
   {
      ExternalScopeProvider = scopeProvider;
      // Only loggers already in the dictionary are updated here; the value is also kept in
      // ExternalScopeProvider.
      foreach (var logger in Loggers.Values)
         logger.ExternalScopeProvider = scopeProvider;
   }

   public void Dispose()
   {
      Loggers.Clear();
      // The change registration is disposed before the writer, so no later options callback
      // reaches UpdateConfig on a disposed writer.
      onChangeToken?.Dispose();
      Writer.Dispose();
   }
}
