/*
 * Entry point that runs the driver host with this driver's information, schema and behaviour
 * types.
 */
using Solrovia.Unison.Driver;
using SSMS.Schema;

namespace SSMS.Driver
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            return UnisonDriverMain.Run<SsmsDriverInformation, SSMSDriverSchemaBuilder, SsmsDriverBehaviour>(args);
        }
    }
}
