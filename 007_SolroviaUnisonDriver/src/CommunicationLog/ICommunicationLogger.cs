using Solrovia.Unison.Abstractions.Enums;
using System;

namespace Solrovia.Unison.Driver.CommunicationLog
{
    /// <summary>
    /// Used by drivers to save communication between unison and driver.
    /// </summary>
    public interface ICommunicationLogger
    {
        /// <summary>
        /// Called by driver to save a communication operation between unison and driver.
        /// </summary>
        /// <param name="nodePk">Communicating node Pk.</param>
        /// <param name="nodeName">Communicating node name.</param>
        /// <param name="direction">Communication direction.</param>
        /// <param name="msgType">Communication type.</param>
        /// <param name="msg">Communication message.</param>
        /// <param name="communicationDateTime">Communication date time.</param>
        void LogCommunication(int nodePk, string nodeName, CommunicationMsgDirectionEnum direction, CommunicationMsgTypeEnum msgType, string msg, DateTime communicationDateTime);
    }
}
