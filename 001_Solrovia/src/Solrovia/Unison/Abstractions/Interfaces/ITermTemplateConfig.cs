/*
 * Declares the settings a term template carries: the same members as ITerm, except that it has no
 * Hidden flag.
 */
using Solrovia.Unison.Abstractions.Enums;

namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface ITermTemplateConfig : IDatastoreEntity
    {
        int Constant { get; set; }
        TermComparator Comparator { get; set; }
        int? Priority { get; set; }
        int IncDelay { get; set; }
        int DecDelay { get; set; }
        bool Log { get; set; }
        int? SymbolID { get; set; }
        bool ShowInGraphics { get; set; }
        bool ShowInMap { get; set; }
    }
}
