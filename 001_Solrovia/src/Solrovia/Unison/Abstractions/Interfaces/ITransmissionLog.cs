using Solrovia.Unison.Abstractions.Enums;
using System;

namespace Solrovia.Unison.Abstractions.Interfaces
{
    /// <summary>
    /// N.B: This encompasses the database side for tables TS_TRANSYYYYMMDD. Also when buildign out StaticData.Tables[LogDataTables.TransactionLog].
    /// </summary>
    public interface ITransmissionLog : IDatabaseEntity
    {
        /// <summary>
        /// One raw message sent to or received from a node; Msg holds the full text.
        /// </summary>
        int NodePK { get; set; }
        string NodeName { get; set; }

        /// <summary>
        /// Receive / Send
        /// </summary>
        CommunicationMsgDirectionEnum Direction { get; set; }

        /// <summary>
        /// Refer to Enums/CommunicationMsgTypeEnum.cs for the full list of up-to-date possible values.
        /// </summary>
        CommunicationMsgTypeEnum MsgType { get; set; }

        /// <summary>
        /// The full message raw text blob.
        /// </summary>
        string Msg { get; set; }

        DateTime LogDate { get; set; }
        /// <summary>
        /// Read-only row version, which callers never assign.
        /// </summary>
        long Version { get; }
    }
}
