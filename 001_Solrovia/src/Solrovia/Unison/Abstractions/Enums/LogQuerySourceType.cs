/*
 * Numbers where a log query reads from: main, log, archive or aggregated logs.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum LogQuerySourceType
    {
        Main = 0,
        Log = 1,
        Archive = 2,
        AggregatedLogs = 3,
    }
}
