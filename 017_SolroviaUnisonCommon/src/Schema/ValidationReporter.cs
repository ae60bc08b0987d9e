/*
 * Sends validation errors to a replaceable ReportErrorAction, which by default logs them through
 * SupervisorLog.Error. Setting the action to null makes ReportError throw.
 */
using System;
using Solrovia.Unison.Common.Logger;

namespace Solrovia.Unison.Common.Schema
{
    public class ValidationReporter : IValidationReporter
    {
        public void ReportError(string message)
        {
            this.ReportErrorAction(message);
        }

        public Action<string> ReportErrorAction { get; set; } =
            s => { SupervisorLog.Error(s, nameof(ReportErrorAction)); };
    }
}
