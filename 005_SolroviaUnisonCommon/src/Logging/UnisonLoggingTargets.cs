using System.Collections.Concurrent;
using System.Net;

namespace Solrovia.Unison.Common.Logging;

public class UnisonLoggingTargets : IUnisonLoggingTargets
{
   public static IPEndPoint DefaultUdpIPEndPoint => new IPEndPoint(IPAddress.Parse("127.0.0.1"), 8091);
   public IPEndPoint DefaultLocalUdpTarget => DefaultUdpIPEndPoint;
   public IReadOnlyList<IPEndPoint> UdpTargets => UdpIPEndPoints.ToArray();

   private ConcurrentBag<IPEndPoint> UdpIPEndPoints = new ConcurrentBag<IPEndPoint>() { DefaultUdpIPEndPoint };

   public void AddUdpTarget(IPEndPoint udpTarget)
   {
      if (!UdpIPEndPoints.Any(x => x.Equals(udpTarget)))
         UdpIPEndPoints.Add(udpTarget);
   }

   public void SetUdpTargets(List<IPEndPoint> udpTargets)
   {
      var newBag = new ConcurrentBag<IPEndPoint>();
      Interlocked.Exchange(ref UdpIPEndPoints, newBag);
      // The swap happens before the null check, so a null list leaves no targets and then throws
      // ArgumentNullException.
      foreach (var udpTarget in udpTargets ?? throw new ArgumentNullException(nameof(udpTargets)))
      {
         UdpIPEndPoints.Add(udpTarget);
      }

   }
}
