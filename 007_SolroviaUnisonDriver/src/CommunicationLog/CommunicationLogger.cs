/*
 * Wraps each log call in a CommunicationLogInfo and enqueues it on the provider service. The
 * caller returns without waiting for the database write. The extension method resolves the logger
 * from the driver context's container.
 */
using System;
using Solrovia.Unison.Abstractions.Enums;

namespace Solrovia.Unison.Driver.CommunicationLog
{
    internal class CommunicationLogger : ICommunicationLogger
    {
        private readonly ICommunicationLogProviderService _provider;

        public CommunicationLogger(ICommunicationLogProviderService provider)
        {
            _provider = provider;
        }

        public void LogCommunication(int nodePk, string nodeName, CommunicationMsgDirectionEnum direction, CommunicationMsgTypeEnum msgType, string msg, DateTime communicationDateTime)
        {
            _provider.Enqueue(new CommunicationLogInfo(nodePk, nodeName, direction, msgType, msg, communicationDateTime));
        }
    }

    public static class CommunicationLoggerExtensions
    {
        /// <summary>
        /// The logger is resolved from the container again on each call.
        /// </summary>
        public static ICommunicationLogger CommunicationLogger(this IDriverContext context)
        {
            return context.Container.Resolve<ICommunicationLogger>();
        }
    }
}
