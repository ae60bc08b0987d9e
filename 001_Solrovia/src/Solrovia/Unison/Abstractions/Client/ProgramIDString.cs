/*
 * Holds two GUID strings in braces as const values, which are compiled into each place that reads
 * them.
 */
namespace Solrovia.Unison.Abstractions.Client
{
	public static class ProgramIDString
	{
		public const string MainMenuItems = "{7830EB6F-B552-4809-BF02-FEBB0EB0E3E3}";
		public const string ProgramOptions = "{907A78B1-2ACF-470e-8908-BD09B87C0D52}";
	}
}
