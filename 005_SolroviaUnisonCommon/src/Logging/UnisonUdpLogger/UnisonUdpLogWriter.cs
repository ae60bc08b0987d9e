/*
 * Sends each dequeued DebugMessage over UDP to every configured target through one socket bound to
 * an OS-chosen port. Two payloads are built: the local default target gets the message as it is,
 * and every other target gets it with the source host added. Each payload is truncated to fit the
 * largest IPv4 UDP payload, and a send that throws SocketException is retried once with a shorter
 * truncation. Any other failure is swallowed, so the base write loop keeps running.
 */
using Microsoft.Extensions.Options;

using Solrovia.Unison.Common.Logging.Extensions;

using System.Net.Sockets;

namespace Solrovia.Unison.Common.Logging.UnisonUdpLogger;

public class UnisonUdpLogWriter : UnisonLogWriterAsync<UnisonUdpLoggerConfiguration>
{
   private readonly IUnisonLoggingTargets unisonLoggingTargets;
   /// <summary>
   /// Port 0 lets the OS pick a free local port; this one client is used for every send and closed
   /// in Close.
   /// </summary>
   private UdpClient Server { get; } = new UdpClient(0);

   public UnisonUdpLogWriter(IOptionsMonitor<UnisonUdpLoggerConfiguration> config, IUnisonLoggingTargets unisonLoggingTargets)
   {
      UpdateConfig(config.CurrentValue);
      this.unisonLoggingTargets = unisonLoggingTargets;
   }

   protected override async Task WriteAsync(DebugMessage debugMessage, CancellationToken cancellationToken = default)
   {
      try
      {
         // if any of the configured targets are local targets
         byte[]? localTargetBytes = null;
         byte[]? remoteTargetBytes = null;
         if (unisonLoggingTargets.UdpTargets.Any(ep => ep.Equals(unisonLoggingTargets.DefaultLocalUdpTarget)))
         {
            localTargetBytes = debugMessage.GetBytes();
            // 65507 is 65535 minus the 8-byte UDP header and the 20-byte IPv4 header, the largest
            // payload one IPv4 datagram can carry.
            if (localTargetBytes.Length > 65507)
            {
               localTargetBytes = debugMessage.Truncate(65507).GetBytes();
            }
         }
         if (unisonLoggingTargets.UdpTargets.Any(ep => !ep.Equals(unisonLoggingTargets.DefaultLocalUdpTarget)))
         {
            // Only non-local targets get the source host added, and the host is added again before
            // truncating so the shortened copy keeps it.
            remoteTargetBytes = debugMessage.AddSourceHost().GetBytes();
            if (remoteTargetBytes.Length > 65507)
            {
               remoteTargetBytes = debugMessage.AddSourceHost().Truncate(65507).GetBytes();
            }
         }

         foreach (var udpTarget in unisonLoggingTargets.UdpTargets)
         {
            if (udpTarget.Equals(unisonLoggingTargets.DefaultLocalUdpTarget))
            {
               if (localTargetBytes is not null)
               {
                  try
                  {

                     // If the retry also throws, the exception reaches the outer catch and the
                     // remaining targets are skipped for this message.
                     await Server.SendAsync(localTargetBytes!, localTargetBytes!.Length, udpTarget).ConfigureAwait(false);
                  }
                  catch (SocketException)
                  {
                     // there was a problem with the message sent so try to trim the message and send the short message
                     localTargetBytes = debugMessage.Truncate(1472).GetBytes();
                     await Server.SendAsync(localTargetBytes!, localTargetBytes!.Length, udpTarget).ConfigureAwait(false);
                  }
               }
            }
            else if (!udpTarget.Equals(unisonLoggingTargets.DefaultLocalUdpTarget))
            {
               if (remoteTargetBytes is not null)
               {
                  try
                  {
                     await Server.SendAsync(remoteTargetBytes!, remoteTargetBytes!.Length, udpTarget).ConfigureAwait(false);
                  }
                  catch (SocketException)
                  {
                     // The retry replaces remoteTargetBytes, so later remote targets in this loop
                     // receive the shortened payload.
                     remoteTargetBytes = debugMessage.AddSourceHost().Truncate(1472).GetBytes();
                     await Server.SendAsync(remoteTargetBytes!, remoteTargetBytes!.Length, udpTarget).ConfigureAwait(false);
                  }
               }
            }
         }


      }
      catch (Exception)
      {

      }
   }

   /// <summary>
   /// Called by the base class when its write loop ends, which releases the socket.
   /// </summary>
   protected override void Close()
   {
      Server.Close();
   }
}
