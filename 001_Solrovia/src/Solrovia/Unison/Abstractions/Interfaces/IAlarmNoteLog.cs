/*
 * Log row for a note on an alarm, with the alarm key, operator key and name, note date and text.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using System;

    public interface IAlarmNoteLog : IDatabaseEntity
    {
        int AlarmPk { get; set; }

        int OperatorPk { get; set; }

        string OperatorName { get; set; }

        DateTime AlarmNoteDate { get; set; }

        string AlarmNoteText { get; set; }

        long Version { get; }
    }
}
