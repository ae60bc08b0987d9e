/*
 * Separate options type for the UDP logger that adds no settings to UnisonLoggerConfiguration.
 */
namespace Solrovia.Unison.Common.Logging.UnisonUdpLogger;

public sealed class UnisonUdpLoggerConfiguration : UnisonLoggerConfiguration
{
}
