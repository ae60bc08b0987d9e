/*
 * Converts a driver command status to a MethodResponseStatus. Handled and Canceled map across by
 * name; any other value, including an undefined enum value, becomes Error.
 */
using Solrovia.Unison.Abstractions.Enums;

namespace Solrovia.Unison.Driver.Command
{
    internal static class CommandResultStatusExtensions
    {
        public static MethodResponseStatus ToCommandStatus(this CommandResultStatus status)
        {
            switch (status)
            {
                case CommandResultStatus.Handled:
                    return MethodResponseStatus.Handled;
                case CommandResultStatus.Canceled:
                    return MethodResponseStatus.Canceled;
            }

            return MethodResponseStatus.Error;
        }
    }
}
