/*
 * Log row for a method call, pointing back through MethodCallPK. Node, method, alarm type,
 * operator, cause and user each appear as a key with a name. AlarmPK has no name field, and the
 * cause also has free text.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using System;
    using Solrovia.Unison.Abstractions.Enums;

    public interface IMethodCallLog : IDatabaseEntity
    {
        int MethodCallPK { get; set; }

        int NodePK { get; set; }

        string NodeName { get; set; }

        int MethodPK { get; set; }

        string MethodName { get; set; }

        MethodResponseStatus ResponseStatus { get; set; }

        string ResponseData { get; set; }

        int AlarmTypePK { get; set; }

        string AlarmTypeName { get; set; }

        int AlarmPK { get; set; }

        DateTime ActivationDate { get; set; }

        string SourceIP { get; set; }

        int OperatorPK { get; set; }

        string OperatorName { get; set; }

        int CausePK { get; set; }

        string CauseName { get; set; }

        string CauseText { get; set; }

        DateTime LogDate { get; set; }

        long Version { get; }

        string NodeLabel { get; set; }

        MethodCallLogType LogType { get; set; }

        string LogName { get; set; }

        int UserPK { get; set; }

        string UserName { get; set; }
    }
}
