/*
 * Declares a datastore term with a constant and comparator, an optional priority and symbol,
 * increment and decrement delays, and logging, hidden and display flags.
 */
using Solrovia.Unison.Abstractions.Enums;

namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface ITerm : IDatastoreEntity
    {
        int Constant { get; set; }
        TermComparator Comparator { get; set; }
        int? Priority { get; set; }
        int IncDelay { get; set; }
        int DecDelay { get; set; }
        bool Log { get; set; }
        bool Hidden { get; set; }
        int? SymbolID { get; set; }
        bool ShowInGraphics { get; set; }
        bool ShowInMap { get; set; }
    }
}
