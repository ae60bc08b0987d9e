using Microsoft.Extensions.Options;

using Solrovia.Unison.Common.Logging.Extensions;

using System.Collections.Concurrent;

namespace Solrovia.Unison.Common.Logging;

/// <summary>
/// Each writer owns one bounded queue and one background consumer that calls WriteAsync for each
/// message in order.
/// </summary>
public abstract class UnisonLogWriterAsync<TLoggerConfig> : IUnisonLogWriterAsync<TLoggerConfig>, IDisposable where TLoggerConfig : UnisonLoggerConfiguration
{
   private readonly CancellationTokenSource cts = new CancellationTokenSource();
   /// <summary>
   /// Capacity is 1000 messages. When the queue is full, Add blocks the logging thread until the
   /// consumer takes a message.
   /// </summary>
   private BlockingCollection<DebugMessage> Queue { get; } = new BlockingCollection<DebugMessage>(1000);

   public UnisonLogWriterAsync()
   {
      // The task is not awaited. Any exception that escapes WriteAsync ends the loop for good and
      // runs Close, so implementations must handle their own errors.
      _ = Task.Factory.StartNew(() => WriteQueueAsync(cts.Token), TaskCreationOptions.LongRunning);
   }

   private async Task WriteQueueAsync(CancellationToken cancellationToken)
   {
      try
      {
         while (!cancellationToken.IsCancellationRequested)
         {
            // Take waits until a message arrives. It throws once the token is cancelled, or once
            // adding is completed and the queue is empty, and either case ends the loop.
            // Each write is waited for on this thread, so the loop never continues on an I/O
            // completion thread: on Mono a pool thread left blocked in Take there keeps the
            // process from exiting.
            WriteAsync(Queue.Take(cancellationToken), cancellationToken).GetAwaiter().GetResult();
         }
      }
      catch
      {
         // cancellation
      }
      finally
      {
         Close();
      }
   }

   public void Enqueue(DebugMessage message)
   {
      // Messages arriving after Dispose are dropped. The catch below covers CompleteAdding
      // happening between this check and Add.
      if (Queue.IsAddingCompleted)
         return;

      try
      {
         Queue.Add(message);
      }
      catch (InvalidOperationException)
      {
         // cancellation token cancelled or
         // CompleteAdding called
      }
   }

   /// <summary>
   /// Does nothing by default; derived writers override it to apply changed settings.
   /// </summary>
   public virtual void UpdateConfig(TLoggerConfig updatedConfig)
   {

   }

   public void Dispose()
   {
      // New messages are refused first. The loop below then spins until the consumer has taken
      // every queued message, and only after that is the loop cancelled.
      Queue.CompleteAdding();

      while (!Queue.IsCompleted)
      {
      }

      cts?.Cancel();
   }

   protected abstract Task WriteAsync(DebugMessage message, CancellationToken cancellationToken);

   protected abstract void Close();
}
