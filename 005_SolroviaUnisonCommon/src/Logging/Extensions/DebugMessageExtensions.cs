/*
 * Serializes debug messages to UTF-8 JSON, shrinks them to fit a byte limit, and stamps them with
 * the local host name and IP. Truncate measures everything except the main message, shortens a
 * long exception string, drops properties in steps, then fits the longest message prefix into what
 * remains. AddSourceHost caches its DNS results in static fields shared by all callers.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Net;
using Solrovia.Unison.Common.Networking;

namespace Solrovia.Unison.Common.Logging.Extensions
{
    /// <summary>
    /// Method performing several operations related to debug messages
    /// </summary>
    public static class DebugMessageExtensions
    {
        private static string SourceHostName { get; set; }
        private static string SourceIPAddress { get; set; }
        public static byte[] GetBytes(this DebugMessage debugMessage)
        {
            return Encoding.UTF8.GetBytes(JsonSerializer.Serialize(debugMessage));
        }
        public static DebugMessage Truncate(this DebugMessage debugMessage, int maxLength = 65507)
        {
            // With the default limit the reserves are 15,000 and 30,000 bytes; any other limit
            // uses 200 and 500.
            int spaceForMessageWithNoException        = maxLength == 65507 ? 15_000 : 200;
            int spaceForMessageWithBriefOriginMessage = maxLength == 65507 ? 30_000 : 500;

            var message = debugMessage.Message;
            // The message is changed in place and returned. Blanking Message first lets the size
            // checks below measure only the rest of the content.
            debugMessage.Message = string.Empty; // Remove main message to calculate size of remaining content

            var debugMessageBytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(debugMessage));

            // With the default limit, a 40,000-character exception is cut to its first 15,000 and
            // last 15,000 characters joined by "\n...\n".
            if (debugMessageBytes.Length > maxLength - spaceForMessageWithNoException
                && !string.IsNullOrEmpty(debugMessage.ExceptionString)
                && debugMessage.ExceptionString.Length > spaceForMessageWithBriefOriginMessage)
            {
                // Exception string was too long, making space for the main message while original message stay (just shortened) 
                debugMessage.ExceptionString = debugMessage.ExceptionString.Substring(0, spaceForMessageWithBriefOriginMessage / 2)
                    + "\n...\n" + debugMessage.ExceptionString.Substring(debugMessage.ExceptionString.Length - spaceForMessageWithBriefOriginMessage / 2, spaceForMessageWithBriefOriginMessage / 2);
                debugMessageBytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(debugMessage));
            }
            int numberOfProperties = debugMessage.Properties.Count;
            while (numberOfProperties > 0
                   && debugMessageBytes.Length > maxLength - spaceForMessageWithNoException)
            {
                // Properties drop by 10 while more than 10 remain, otherwise by 5, and never below
                // 0. For example, 23 becomes 13, then 3, then 0. Take keeps the first entries in
                // enumeration order.
                numberOfProperties = numberOfProperties > 10 ? numberOfProperties - 10 : numberOfProperties - 5;
                numberOfProperties = numberOfProperties < 0 ? 0 : numberOfProperties;
                debugMessage.Properties = debugMessage.Properties.Take(numberOfProperties).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
                debugMessageBytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(debugMessage));
            }

            // The main message gets whatever the rest leaves, but never less than the reserve.
            int maxMessageSize = maxLength - debugMessageBytes.Length;
            if (maxMessageSize < spaceForMessageWithNoException)
                maxMessageSize = spaceForMessageWithNoException;

            // Remaining size is used for the main message
            if (JsonSize(message) > maxMessageSize)
            {
                // The " ..." suffix (4 bytes) must fit in the budget too.
                int budget = maxMessageSize - 4;
                // Binary search for the longest prefix whose escaped UTF-8 size fits the budget.
                // Every character costs at least one byte, so budget also bounds the prefix
                // length.
                int low = 0, high = Math.Min(message.Length, budget);
                while (low < high)
                {
                    // Rounding mid up makes low = mid always move forward, so the loop ends.
                    int mid = low + (high - low + 1) / 2;
                    if (JsonSize(message.Substring(0, mid)) <= budget) low = mid; else high = mid - 1;
                }
                message = message.Substring(0, low) + " ...";
            }
            debugMessage.Message = message;
            return debugMessage;
        }
        public static DebugMessage AddSourceHost(this DebugMessage debugMessage)
        {
            // Starting from DateTime.MinValue makes the first call resolve the host. Later calls
            // reuse the cached values until a minute has passed.
            if (LastHostnameCheckAt + TimeSpan.FromMinutes(1) < DateTime.UtcNow)
            {
                LastHostnameCheckAt = DateTime.UtcNow; // This check is invoking very time consuming networking calls for Dns resolver
                try
                {
                    SourceHostName = Dns.GetHostName();
                }
                catch
                {
                    SourceHostName = "(Unresolvable)";
                }
                try
                {
                    SourceIPAddress = SourceHostName.GetIPFromHostNameOrAddress().ToString();
                }
                catch
                {
                    SourceIPAddress = "(Unresolvable)";
                }
            }
            debugMessage.SourceHostName = SourceHostName;
            debugMessage.SourceIP = SourceIPAddress;

            return debugMessage;
        }
        private static DateTime LastHostnameCheckAt { get; set; } = DateTime.MinValue;
        private static int JsonSize(string text)
        {
            // Subtracts the two quote bytes that the serializer wraps around a string, leaving the
            // size of the escaped content.
            return Encoding.UTF8.GetByteCount(JsonSerializer.Serialize(text)) - 2;
        }
    }
}
