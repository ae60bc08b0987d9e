/*
 * A method call with its source IP, cause text, activation date and optional queue. It holds the
 * response status and data, an optional sequence Guid, a cookie, log type and name, and urgent and
 * recall switches.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using System;
    using Solrovia.Unison.Abstractions.Enums;

    public interface IMethodCall : IDatastoreEntity
    {
        string SourceIP { get; set; }

        string CauseText { get; set; }

        DateTime ActivationDate { get; set; }

        int? QueueID { get; set; }

        MethodResponseStatus ResponseStatus { get; set; }

        /// <summary>
        /// SequenceID is nullable, so a call need not belong to a sequence.
        /// </summary>
        Guid? SequenceID { get; set; }

        string ResponseData { get; set; }

        string Cookie { get; set; }

        MethodCallLogType LogType { get; set; }

        string LogName { get; set; }

        bool Urgent { get; set; }

        bool IsRecall { get; set; }
    }
}
