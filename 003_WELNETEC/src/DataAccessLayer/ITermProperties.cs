/*
 * The settings of a term: comparator and constant, an optional priority and symbol, increase and
 * decrease delays, display and log flags, and the linked Event and AlarmType.
 */
using Solrovia.Unison.Abstractions.Enums;

namespace WELNETEC.DataAccessLayer
{
    public interface ITermProperties
    {
        TermComparator Comparator { get; set; }
        int Constant { get; set; }
        int? Priority { get; set; }
        int? SymbolID { get; set; }
        bool ShowInMap { get; set; }
        int IncDelay { get; set; }
        int DecDelay { get; set; }
        bool Log { get; set; }
        bool ShowInGraphics { get; set; }
        Event Event { get; set; }
        AlarmType AlarmType { get; set; }
    }
}
