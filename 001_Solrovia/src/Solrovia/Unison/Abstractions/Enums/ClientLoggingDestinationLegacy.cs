/*
 * Two lower-case string constants naming the client and server logging destinations.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public static class ClientLoggingDestinationLegacy
    {
        public const string Client = "client";
        public const string Server = "server";
    }
}
