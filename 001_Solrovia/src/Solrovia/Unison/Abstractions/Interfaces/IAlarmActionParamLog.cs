/*
 * Log copy of an action parameter, keyed by MethodParamDescPK, with its string value and log date.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using System;

    public interface IAlarmActionParamLog : IDatabaseEntity
    {
        int MethodParamDescPK { get; set; }

        string Value { get; set; }

        DateTime LogDate { get; set; }

        long Version { get; }
    }
}
