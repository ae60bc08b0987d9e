using System.Net;
using System.Net.Sockets;

namespace Solrovia.Unison.Common.Networking;

public static class NetworkingExtensions
{
   /// <summary>
   /// An address is parsed as it is; a host name resolves to its first IPv4 address, or its first
   /// address when it has none.
   /// </summary>
   public static IPAddress GetIPFromHostNameOrAddress(this string hostNameOrAddress)
   {
      if (IPAddress.TryParse(hostNameOrAddress, out var address))
         return address;
      var addresses = Dns.GetHostAddresses(hostNameOrAddress);
      return addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? addresses.First();
   }
}
