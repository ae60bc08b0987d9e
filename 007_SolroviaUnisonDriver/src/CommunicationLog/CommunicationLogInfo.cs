/*
 * An immutable record of one communication message: node key and name, direction, type, text and
 * time. CommunicationLogger builds it and queues it for CommunicationLogProviderService to write.
 * The constructor is internal, so only this assembly creates these records.
 */
using System;
using Solrovia.Unison.Abstractions.Enums;

namespace Solrovia.Unison.Driver.CommunicationLog
{
    internal class CommunicationLogInfo
    {
        public int NodePk { get; }
        public string NodeName { get; }
        public CommunicationMsgDirectionEnum Direction { get; }
        public CommunicationMsgTypeEnum MsgType { get; }
        public string Msg { get; }
        public DateTime CommunicationDateTime { get; }

        internal CommunicationLogInfo(int nodePk, string nodeName, CommunicationMsgDirectionEnum direction, CommunicationMsgTypeEnum msgType, string msg, DateTime communicationDateTime)
        {
            NodePk = nodePk;
            NodeName = nodeName;
            Direction = direction;
            MsgType = msgType;
            Msg = msg;
            CommunicationDateTime = communicationDateTime;
        }
    }
}
