using Microsoft.Extensions.Logging;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.Logging;

namespace WELNETEC.DebugTools
{
    /// <summary>
    /// Writes a message of the legacy code to the platform log (category "DebugTools").
    /// </summary>
    public static class DebugTools
    {
        public const string CategoryName = "DebugTools";

        public static void DebugLog(DebugLevel debugLevel, string message)
        {
            if (debugLevel == DebugLevel.None)
                return;
            UnisonLog.Custom(CategoryName).Log(debugLevel.ToLogLevel(), message);
        }
    }
}
