/*
 * No-op IUnisonLogger: it reports every level as disabled, discards Log calls, opens no scope, and
 * returns itself from Configure and CreateSubCategory, so callers can hold it in place of a real
 * logger without null checks.
 */
using Microsoft.Extensions.Options;

using Solrovia.Unison.Common.Logging.Extensions;

using System.Net.Sockets;
using System.Collections.Concurrent;

namespace Solrovia.Unison.Common.Logging;

public class UnisonNullLoggerWrapper : IUnisonLogger
{
   public UnisonNullLoggerWrapper()
   {

   }
   public string CategoryName => "NULL";

   public UnisonLogCategory CategoryType => UnisonLogCategory.Null;

   /// <summary>
   /// Returns this instance.
   /// </summary>
   public IUnisonLogger Configure(Action<UnisonLogFilterSettings>? configureOptions)
   {
      return this;
   }

   /// <summary>
   /// Always reports that no configuration exists, with the out value set to null.
   /// </summary>
   public bool TryGetConfiguration(out UnisonLogFilterSettings? configureOptions)
   {
      configureOptions = null;
      return false;
   }

   /// <summary>
   /// Returns this instance, not a sub-logger.
   /// </summary>
   public IUnisonLogger CreateSubCategory(string subCategoryName)
   {
      return this;
   }

   /// <summary>
   /// Returns null, so a using block around it does nothing.
   /// </summary>
   public IDisposable? BeginScope<TState>(TState state) where TState : notnull
   {
      return default;
   }

   public bool IsEnabled(Microsoft.Extensions.Logging.LogLevel logLevel)
   {
      return false;
   }

   public void Log<TState>(Microsoft.Extensions.Logging.LogLevel logLevel, Microsoft.Extensions.Logging.EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
   {
   }
}
