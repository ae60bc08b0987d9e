/*
 * Each Log call builds a UnisonLogRecord for the category and fills it with the event, level,
 * state, formatter, current scopes and any exception. It then queues the resulting DebugMessage on
 * the shared writer. The configuration is read through getConfig on every call, so a changed
 * configuration applies from the next entry on.
 */
using Microsoft.Extensions.Logging;

namespace Solrovia.Unison.Common.Logging;

/// <summary>
/// A provider's logger: turns each entry into a DebugMessage and queues it on the provider's
/// writer. Level filtering is done by the filters registered for the provider.
/// </summary>
public abstract class UnisonLoggerBase<TLoggerConfig> : ILogger where TLoggerConfig : UnisonLoggerConfiguration
{
   private readonly Func<TLoggerConfig> getConfig;
   private readonly IUnisonLogWriterAsync<TLoggerConfig> writer;

   protected UnisonLoggerBase(string categoryName, Func<TLoggerConfig> getConfig, IUnisonLogWriterAsync<TLoggerConfig> writer, IExternalScopeProvider? externalScopeProvider)
   {
      CategoryName = categoryName;
      this.getConfig = getConfig;
      this.writer = writer;
      ExternalScopeProvider = externalScopeProvider;
   }

   public string CategoryName { get; }

   /// <summary>
   /// This is settable, so the provider can be replaced after construction; BeginScope and Log read
   /// whichever one is set at the time.
   /// </summary>
   internal IExternalScopeProvider? ExternalScopeProvider { get; set; }

   public IDisposable? BeginScope<TState>(TState state) where TState : notnull
   {
      // Without a scope provider no scope is kept and null is returned, so a caller's using block
      // still works.
      return ExternalScopeProvider?.Push(state);
   }

   public bool IsEnabled(LogLevel logLevel)
   {
      // Every real level passes here; None is the only level refused.
      return logLevel != LogLevel.None;
   }

   public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
   {
      if (!IsEnabled(logLevel))
         return;

      var record = UnisonLogRecord<TState>.Create(CategoryName);
      // When there is no configuration, secret values are masked.
      record.MaskSecretValues = getConfig()?.MaskSecretValues ?? true;
      record.WithEventId(eventId)
            .WithLogLevel(logLevel)
            .WithState(state)
            .WithFormatter(formatter)
            .WithScopeInformation(ExternalScopeProvider);
      if (exception is not null)
         record.WithException(exception);

      writer.Enqueue(new DebugMessage
      {
         Source = CategoryName,
         Properties = record.Properties,
         Message = record.ToString(),
         DebugLevel = logLevel,
         TimeStamp = record.LocalTimeStamp,
         Scopes = record.Scopes,
         ExceptionString = record.ExceptionString
      });
   }
}
